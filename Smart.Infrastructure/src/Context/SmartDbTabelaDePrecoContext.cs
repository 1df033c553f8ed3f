/*
 * Defines an Entity Framework Core context whose model is built from a fixed series of
 * ModelBuilder extension calls and then adjusted to the database kind held in the injected
 * InfoBancoService's _tipoBanco value. When that value is "ORACLE", binary store type "LONG RAW"
 * replaces "image", and every table and column name is uppercased after all configuration has run.
 * When it is "SQLSERVER", a BlankTriggerAddingConvention is registered during convention setup,
 * which EF Core runs before OnModelCreating.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbTabelaDePrecoContext : DbContext
    {
        /// <summary>
        /// Read only while the model is built, and the database kind it carries decides both the
        /// convention set and the naming pass. EF Core by default builds the model once per context
        /// type and caches it, so the value seen by the first instance shapes the model that later
        /// instances use.
        /// </summary>
        private readonly InfoBancoService _infoBancoService;

        public SmartDbTabelaDePrecoContext(DbContextOptions<SmartDbTabelaDePrecoContext> options, InfoBancoService infoBancoService)
            : base(options)
        {
            _infoBancoService = infoBancoService;
        }
        /// <summary>
        /// EF Core assigns these DbSet properties when the context is constructed, and the null!
        /// initializer only silences nullable warnings. Each set's type is added to the model by
        /// DbSet discovery, in addition to whatever the Configure calls below set up.
        /// </summary>
        public virtual DbSet<ClsPac> ClsPacs { get; set; } = null!;
        public virtual DbSet<TipoSsGen> TipoSsGens { get; set; } = null!;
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
        public virtual DbSet<Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Fle> Fles { get; set; } = null!;
        public virtual DbSet<Mfl> Mfls { get; set; } = null!;
        public virtual DbSet<Pdc> Pdcs { get; set; } = null!;
        public virtual DbSet<Rfe> Rfes { get; set; } = null!;
        public virtual DbSet<Str> Strs { get; set; } = null!;
        public virtual DbSet<Acs> Acs { get; set; } = null!;
        public virtual DbSet<Fnc> Fncs { get; set; } = null!;
        public virtual DbSet<Grp> Grps { get; set; } = null!;
        public virtual DbSet<Uaf> Uafs { get; set; } = null!;
        public virtual DbSet<Usg> Usgs { get; set; } = null!;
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
        public virtual DbSet<Emp> Emps { get; set; } = null!;
        public virtual DbSet<PacEmp> PacEmps { get; set; } = null!;
        public virtual DbSet<CtrSsApt> CtrSsApts { get; set; } = null!;
        public virtual DbSet<CtrSsStr> CtrSsStrs { get; set; } = null!;
        public virtual DbSet<CtrSs> CtrSss { get; set; } = null!;
        public virtual DbSet<Tab> Tabs { get; set; } = null!;
        public virtual DbSet<Pre> Pres { get; set; } = null!;
        public virtual DbSet<Gcc> Gccs { get; set; } = null!;
        public virtual DbSet<TdcMtv> TdcMtvs { get; set; } = null!;

        /// <summary>
        /// Per-entity mappings are applied first and the Oracle renaming last, so the uppercasing
        /// sees the final table and column names, including any explicit names the Configure calls
        /// set.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Store type handed only to ConfigureImgRcl and ConfigureImg. "ORACLE".Equals is
            // case-sensitive and returns false for null, so a null or lowercase value keeps
            // "image".
            var fileType = "image";
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                fileType = "LONG RAW";
            }
            modelBuilder.ConfigureTipoSSGen();
            modelBuilder.ConfigureClsPac();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureImgRcl(fileType);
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
            modelBuilder.ConfigureImg(fileType);
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureAtr();
            modelBuilder.ConfigureLdf();
            modelBuilder.ConfigureVdf();
            modelBuilder.ConfigureDsc();
            modelBuilder.ConfigureDic();
            modelBuilder.ConfigureEmp();
            modelBuilder.ConfigurePacEmp();
            modelBuilder.ConfigureCtrSs();
            modelBuilder.ConfigureCtrSscApt();
            modelBuilder.ConfigureCtrSscStr();
            modelBuilder.ConfigureTab();     
            modelBuilder.ConfigurePre();
            modelBuilder.ConfigureGcc();
            modelBuilder.ConfigureTdcMtv();

            // Same case-sensitive check as above, so the renaming is skipped unless the value is
            // exactly "ORACLE". For example, a table mapped as abc_def becomes ABC_DEF.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    // Set table name
                    entity.SetTableName(entity.GetTableName().ToUpper());

                    // Set column names
                    foreach (var property in entity.GetProperties())
                    {
                        // The identifier is built from the table name just uppercased above, with
                        // a null schema, so this lookup must come after SetTableName and refer to
                        // the table the entity is now mapped to. For example, a column nm_x
                        // becomes NM_X.
                        var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName(), null));
                        property.SetColumnName(columnName.ToUpper());
                    }
                }
            }
        }

        /// <summary>
        /// EF Core calls this before OnModelCreating. Equals is called on _tipoBanco itself, so
        /// unlike the "ORACLE" checks this needs a non-null value. The match is case-sensitive:
        /// "SqlServer" would not add the convention. The factory lambda ignores its dependencies
        /// argument.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
