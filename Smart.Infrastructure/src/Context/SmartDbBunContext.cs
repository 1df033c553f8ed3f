/*
 * Entity Framework Core context that exposes one set per domain entity and builds its model by
 * calling per-entity configuration extensions on the model builder. The database kind read from
 * the injected InfoBancoService drives three choices. It picks the column type given to the
 * configurations that take one, decides whether table and column names are upper-cased after all
 * configuration, and decides whether a trigger-related convention is registered. EF Core runs
 * ConfigureConventions before OnModelCreating when it builds the model. By default it caches that
 * model per context type, so the database kind seen at the first build shapes every later
 * instance.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbBunContext : DbContext
    {
        /// <summary>
        /// Read by both overrides. ConfigureConventions calls Equals on _tipoBanco itself, so a
        /// null value throws there, while OnModelCreating compares from the literal side and treats
        /// null as non-Oracle.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        public SmartDbBunContext(DbContextOptions<SmartDbBunContext> options, InfoBancoService infoBancoService) : base(options)
        {
            _infoBancoService = infoBancoService;
        }

        /// <summary>
        /// The base DbContext constructor assigns these settable set properties, so they are ready
        /// once construction ends.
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

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Any kind other than exactly "ORACLE" keeps "image", including "SQLSERVER" and null.
            // The comparison is ordinal and case-sensitive, so "oracle" also yields "image", while
            // "ORACLE" yields "LONG RAW".
            string longType = "image";
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                longType = "LONG RAW";
            }

            // Of these calls, only ConfigureImgRcl, ConfigureImg and ConfigureLwdw receive the
            // chosen column type. The others take no database-dependent input.
            modelBuilder.ConfigureRcd();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureImgRcl(longType);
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
            modelBuilder.ConfigureImg(longType);
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigureAtr();
            modelBuilder.ConfigureLdf();
            modelBuilder.ConfigureVdf();
            modelBuilder.ConfigureDsc();
            modelBuilder.ConfigureDic();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureLwdw(longType);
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

            // The renaming comes after every Configure call so it sees the final table and column
            // names those calls set, and it covers every entity type in the model, not only those
            // with a set above.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    // For example, a table named "Rcl" becomes "RCL". The entity's own table name
                    // is replaced, so later lookups in this loop use the upper-cased name.
                    entity.SetTableName(entity.GetTableName().ToUpper());
                    foreach (var property in entity.GetProperties())
                    {
                        // The column name is resolved against the table identifier built from the
                        // already upper-cased table name. This picks up any explicit column name a
                        // configuration set, then upper-cases it, so "Codigo" becomes "CODIGO".
                        var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()));
                        property.SetColumnName(columnName.ToUpper());
                    }
                }
            }
        }

        /// <summary>
        /// Only an exact "SQLSERVER" adds the convention. Oracle and every other kind build the
        /// model with the default conventions alone.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
            {
                // The factory ignores the service provider it is given and creates a new
                // convention instance each time it is invoked.
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }
        }
    }
}
