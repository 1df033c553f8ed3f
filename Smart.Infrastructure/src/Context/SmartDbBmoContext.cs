/*
 * An Entity Framework Core context whose model is built by per-entity extension methods on
 * ModelBuilder, adjusted by the database type string read from the injected InfoBancoService.
 * OnModelCreating chooses the store type for image columns and passes it to the configurators that
 * take one. After every configurator has run, it uppercases all table and column names when the
 * type is "ORACLE". ConfigureConventions registers BlankTriggerAddingConvention only for
 * "SQLSERVER". Both overrides read the service while the model is built, so the constructor must
 * have stored it first.
 */
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbBmoContext : DbContext
    {
        /// <summary>
        /// Both overrides read _tipoBanco from this service. The matches are exact and
        /// case-sensitive, so "oracle" or "SqlServer" gets neither adjustment.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;
        /// <summary>
        /// The typed options tie this constructor to the registration of this context type. The
        /// service is stored, not read, here; its value matters only once the model is built.
        /// </summary>
        public SmartDbBmoContext(DbContextOptions<SmartDbBmoContext> options, InfoBancoService infoBancoService) : base(options)
        {
            _infoBancoService = infoBancoService;
        }
        /// <summary>
        /// Each DbSet exposes one entity type for querying and saving. They are virtual, so a
        /// subclass can override them.
        /// </summary>
        public virtual DbSet<Rcl> Rcls { get; set; }
        public virtual DbSet<Smk> Smks { get; set; }
        public virtual DbSet<Smm> Smms { get; set; }
        public virtual DbSet<Img> Imgs { get; set; }
        public virtual DbSet<Rcd> Rcds { get; set; }
        public virtual DbSet<Atr> Atrs { get; set; }
        public virtual DbSet<Ldf> Ldfs { get; set; }
        public virtual DbSet<Vdf> Vdfs { get; set; }
        public virtual DbSet<Dsc> Dscs { get; set; }
        public virtual DbSet<Dic> Dics { get; set; }
        public virtual DbSet<Lwdw> Lwdws { get; set; }
        public virtual DbSet<Psv> Psvs { get; set; }
        public virtual DbSet<Hab> Habs { get; set; }
        public virtual DbSet<Ctf> Ctfs { get; set; }
        public virtual DbSet<Hhs> Hhss { get; set; }
        public virtual DbSet<Str> Strs { get; set; }
        public virtual DbSet<Osm> Osms { get; set; }
        public virtual DbSet<Cfg> Cfgs { get; set; }
        public virtual DbSet<Agd> Agds { get; set; }
        public virtual DbSet<Agm> Agms { get; set; }
        public virtual DbSet<Cax> Caxs { get; set; }
        public virtual DbSet<ImgRcl> ImgRcls { get; set; }
        public virtual DbSet<Pac> Pacs { get; set; }
        public virtual DbSet<Usr> Usrs { get; set; }
        public virtual DbSet<Cnv> Cnvs { get; set; }
        public virtual DbSet<Fle> Fles { get; set; }
        public virtual DbSet<Mfl> Mfls { get; set; }
        public virtual DbSet<Pdc> Pdcs { get; set; }
        public virtual DbSet<Rfe> Rfes { get; set; }
        public virtual DbSet<Acs> Acs { get; set; }
        public virtual DbSet<Fnc> Fncs { get; set; }
        public virtual DbSet<Grp> Grps { get; set; }
        public virtual DbSet<Uaf> Uafs { get; set; }
        public virtual DbSet<Usg> Usgs { get; set; }
        public virtual DbSet<Loc> Locs { get; set; }
        public virtual DbSet<Hsp> Hsps { get; set; }
        public virtual DbSet<Stu> Stus { get; set; }
        public virtual DbSet<PsvTotem> PsvTotems { get; set; }
        public virtual DbSet<Fpc> Fpcs { get; set; }
        public virtual DbSet<Ipc> Ipcs { get; set; }
        public virtual DbSet<Cdg> Cdgs { get; set; }
        public virtual DbSet<Pex> Pexs { get; set; }
        public virtual DbSet<Exs> Exss { get; set; }
        public virtual DbSet<Exm> Exms { get; set; }
        public virtual DbSet<Apl> Apls { get; set; }
        public virtual DbSet<Apm> Apms { get; set; }
        public virtual DbSet<Bul> Buls { get; set; }
        public virtual DbSet<Bun> Buns { get; set; }
        public virtual DbSet<Bvi> Bvis { get; set; }
        public virtual DbSet<Psc> Pscs { get; set; }
        public virtual DbSet<Bmo> Bmos { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Store type for binary image columns, passed to ConfigureImgRcl, ConfigureImg and
            // ConfigureLwdw. "image" is kept for any database type other than "ORACLE".
            var imageField = "image";

            // The literal comes first, so a null _tipoBanco compares as false and keeps the
            // default instead of throwing.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                imageField = "LONG RAW";
            }

            // Each configurator adds its entity's mappings to the same modelBuilder. The renaming
            // below depends on running after all of them.
            modelBuilder.ConfigureRcd();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureImgRcl(imageField);
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureSmm();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureFle();
            modelBuilder.ConfigureMfl();
            modelBuilder.ConfigurePdc();
            modelBuilder.ConfigureRfe();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureAcs();
            modelBuilder.ConfigureFnc();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigureUaf();
            modelBuilder.ConfigureUsg();
            modelBuilder.ConfigureLoc();
            modelBuilder.ConfigureImg(imageField);
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigureAtr();
            modelBuilder.ConfigureLdf();
            modelBuilder.ConfigureVdf();
            modelBuilder.ConfigureDsc();
            modelBuilder.ConfigureDic();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureLwdw(imageField);
            modelBuilder.ConfigureHab();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureHhs();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureCdg();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureHsp();
            modelBuilder.ConfigureIpc();
            modelBuilder.ConfigureFpc();
            modelBuilder.ConfigurePex();
            modelBuilder.ConfigureExs();
            modelBuilder.ConfigureExm();
            modelBuilder.ConfigurePsc();
            modelBuilder.ConfigureApl();
            modelBuilder.ConfigureApm();
            modelBuilder.ConfigureBul();
            modelBuilder.ConfigureBun();
            modelBuilder.ConfigureBus();
            modelBuilder.ConfigureBvi();
            modelBuilder.ConfigurePsc();
            modelBuilder.ConfigureBmo();

            // This pass runs last, so it sees every entity type and the final names the
            // configurators set. For example, table "Rcl" with column "nome" becomes "RCL" with
            // "NOME".
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var table in modelBuilder.Model.GetEntityTypes())
                {
                    // The table is renamed before its columns are read, so the lookup below uses
                    // the uppercased table name.
                    table.SetTableName(table.GetTableName().ToUpper());
                    foreach (var prop in table.GetProperties())
                    {
                        // The column name is resolved for the table mapping with a null schema,
                        // which gives the name any configurator set or the default derived from
                        // the property.
                        string columnName = prop.GetColumnName(StoreObjectIdentifier.Table(table.GetTableName(), null));
                        prop.SetColumnName(columnName.ToUpper());
                    }
                }
            }
        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Here Equals is called on _tipoBanco itself, so a null database type throws instead
            // of skipping the convention. The convention is added through a factory, and only for
            // an exact "SQLSERVER" match.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
