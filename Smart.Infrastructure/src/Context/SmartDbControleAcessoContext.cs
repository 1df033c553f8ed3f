/*
 * An EF Core DbContext exposes a larger set of entities and builds its model from the
 * ModelBuilderExtensions Configure methods, adjusted to the InfoBancoService _tipoBanco string.
 * During model building, ConfigureConventions runs before OnModelCreating and registers
 * BlankTriggerAddingConvention only when the value is exactly "SQLSERVER". OnModelCreating chooses
 * "image" or "LONG RAW" for binary columns and runs the Configure calls in a fixed sequence. For
 * "ORACLE" it then rewrites every entity's table and column names to upper case.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using System;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbControleAcessoContext : DbContext
    {
        /// <summary>
        /// Its _tipoBanco is read only during model building. Under EF Core's default per-type
        /// model cache, later instances reuse the model shaped by the first instance's value.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        public SmartDbControleAcessoContext(DbContextOptions<SmartDbControleAcessoContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        /// <summary>
        /// DbContext fills these public-setter DbSet properties on construction; null! only quiets
        /// nullable warnings.
        /// </summary>
        public virtual DbSet<Acs> Acs { get; set; } = null!;
        public virtual DbSet<Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Uaf> Uafs { get; set; } = null!;
        public virtual DbSet<Fnc> Fncs { get; set; } = null!;
        public virtual DbSet<Grp> Grps { get; set; } = null!;
        public virtual DbSet<Usg> Usgs { get; set; } = null!;
        public virtual DbSet<Cfg> Cfgs { get; set; } = null!;
        public virtual DbSet<Agd> Agds { get; set; } = null!;
        public virtual DbSet<Agm> Agms { get; set; } = null!;
        public virtual DbSet<Cax> Caxs { get; set; } = null!;
        public virtual DbSet<ImgRcl> ImgRcls { get; set; } = null!;
        public virtual DbSet<Osm> Osms { get; set; } = null!;
        public virtual DbSet<Pac> Pacs { get; set; } = null!;
        public virtual DbSet<Psv> Psvs { get; set; } = null!;
        public virtual DbSet<Rcl> Rcls { get; set; } = null!;
        public virtual DbSet<Smk> Smks { get; set; } = null!;
        public virtual DbSet<Smm> Smms { get; set; } = null!;
        public virtual DbSet<Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Fle> Fles { get; set; } = null!;
        public virtual DbSet<Mfl> Mfls { get; set; } = null!;
        public virtual DbSet<Pdc> Pdcs { get; set; } = null!;
        public virtual DbSet<Rfe> Rfes { get; set; } = null!;
        public virtual DbSet<Str> Strs { get; set; } = null!;
        public virtual DbSet<Loc> Locs { get; set; } = null!;
        public virtual DbSet<Img> Imgs { get; set; } = null!;
        public virtual DbSet<Stu> Stus { get; set; } = null!;
        public virtual DbSet<PsvTotem> PsvTotems { get; set; } = null!;
        public virtual DbSet<Ctf> Ctfs { get; set; } = null!;
        public virtual DbSet<Rcd> Rcds { get; set; } = null!;
        public virtual DbSet<Atr> Atrs { get; set; } = null!;
        public virtual DbSet<Ldf> Ldfs { get; set; } = null!;
        public virtual DbSet<Vdf> Vdfs { get; set; } = null!;
        public virtual DbSet<Dsc> Dscs { get; set; } = null!;
        public virtual DbSet<Dic> Dics { get; set; } = null!;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // "ORACLE".Equals tolerates a null value and compares case-sensitively, so anything
            // but exactly "ORACLE" leaves "image".
            string tipoCampo = "image";

            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                tipoCampo = "LONG RAW";
            }

            // Only ConfigureImgRcl and ConfigureImg receive tipoCampo; the other Configure calls
            // take no database-specific argument.
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureImgRcl(tipoCampo);
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureRcd();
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
            modelBuilder.ConfigureImg(tipoCampo);
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureAtr();
            modelBuilder.ConfigureLdf();
            modelBuilder.ConfigureVdf();
            modelBuilder.ConfigureDsc();
            modelBuilder.ConfigureDic();

            // The rename follows every Configure call, so it covers whatever names they assigned;
            // moved earlier, a later call could set a mixed-case name again. The ! on GetTableName
            // assumes each entity type maps to a table.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var entityType in modelBuilder.Model.GetEntityTypes())
                {
                    entityType.SetTableName(entityType.GetTableName()!.ToUpper());
                    foreach (var property in entityType.GetProperties())
                    {
                        // The table is identified by its new upper-case name with a null schema; a
                        // column mapped as cd_Item ends up as CD_ITEM.
                        var originalColumnName = property.GetColumnName(Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entityType.GetTableName()!, null));
                        property.SetColumnName(originalColumnName!.ToUpper());
                    }
                }
            }
        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Unlike the null-tolerant Oracle checks, this calls Equals on _tipoBanco itself, so
            // the value must be set; "sqlserver" in lower case does not match.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
