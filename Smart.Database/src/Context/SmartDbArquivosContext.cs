/*
 * Binds an Entity Framework Core context to the database of the unit stored in the current
 * request's `HttpContext.Items["unidade"]`. `OnConfiguring` selects SQL Server or Oracle from that
 * unit and records its connection string, database type and Oracle version in public fields. The
 * model is then built from `_tipoBanco`: Oracle gets `LONG RAW` for the image columns and
 * upper-cased table and column names, and SQL Server gets an extra convention. A custom model
 * cache key keeps one built model per database type, because `OnConfiguring` must run and set
 * `_tipoBanco` before the model is created.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Oracle.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Metadata;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;

namespace Smart.Database.Context
{
    public class SmartDbArquivosContext : DbContext
    {

        /// <summary>
        /// Gives access to the per-request `Items` dictionary, which is where the unit for this
        /// context is read from.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Set by `OnConfiguring` from the unit; stays null when the options arrive already
        /// configured.
        /// </summary>
        public string _connectionString;

        /// <summary>
        /// Database type of the unit. `OnModelCreating`, `ConfigureConventions` and the model cache
        /// key all read it, so it has to be set before the model is built.
        /// </summary>
        public string _tipoBanco;

        public string _versaoOracle;

        public SmartDbArquivosContext(DbContextOptions<SmartDbArquivosContext> options, IHttpContextAccessor httpContextAccessor)
            : base(options)
        {
            _httpContextAccessor = httpContextAccessor;
        }


        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // When the injected options already name a provider, the unit lookup, the cache key
            // replacement and the field assignments below are all skipped.
            if (!optionsBuilder.IsConfigured)
            {
                // Swaps in the factory below so the model cache key includes `_tipoBanco`. Without
                // it, EF caches one model per context type, and whichever database type came first
                // would shape the model for every unit.
                optionsBuilder.ReplaceService<IModelCacheKeyFactory, TipoBancoModelCacheKeyFactory>();
                // Outside a request `HttpContext` is null, so `unidade` is null too; a missing key
                // or an item of another type also gives null through `as`.
                var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
                if (unidade != null)
                {
                    // Must run before `ConnectioString` is read below.
                    unidade.MontarConnectionString();

                    // Exact, case-sensitive match. Any other value, including a different spelling
                    // such as "SqlServer", falls to the Oracle branch.
                    if (unidade.Tipobanco == "SQLSERVER")
                    {
                        optionsBuilder.UseSqlServer(unidade.ConnectioString);
                    }
                    else
                    {
                        OracleSQLCompatibility oracleCompatibility;
                        // Parsing ignores case, so "v19" and "V19" both match an enum member of
                        // that name. When the version is empty or matches no member, no provider
                        // is configured here.
                        if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out oracleCompatibility))
                        {
                            optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                            {
                                opt.UseOracleSQLCompatibility(oracleCompatibility);
                            });
                        }
                    }
                }

                // These copies are what `OnModelCreating` and the cache key factory see later for
                // this instance.
                _connectionString = unidade.ConnectioString;
                _tipoBanco = unidade.Tipobanco;
                _versaoOracle = unidade.Versaooracle;
            }
        }

        public virtual DbSet<Pac> Pacs { get; set; }

        public virtual DbSet<Usr> Usrs { get; set; }
        public virtual DbSet<Fdl> Fdls { get; set; }
        public virtual DbSet<Cfg> Cfgs { get; set; }
        public virtual DbSet<Agd> Agds { get; set; }
        public virtual DbSet<Agm> Agms { get; set; }
        public virtual DbSet<Cax> Caxs { get; set; }
        public virtual DbSet<ImgRcl> ImgRcls { get; set; }
        public virtual DbSet<Osm> Osms { get; set; }
        public virtual DbSet<Psv> Psvs { get; set; }
        public virtual DbSet<Rcl> Rcls { get; set; }
        public virtual DbSet<Smk> Smks { get; set; }
        public virtual DbSet<Smm> Smms { get; set; }
        public virtual DbSet<Cnv> Cnvs { get; set; }
        public virtual DbSet<Fle> Fles { get; set; }
        public virtual DbSet<Mfl> Mfls { get; set; }
        public virtual DbSet<Pdc> Pdcs { get; set; }
        public virtual DbSet<Rfe> Rfes { get; set; }
        public virtual DbSet<Str> Strs { get; set; }
        public virtual DbSet<Acs> Acs { get; set; }
        public virtual DbSet<Fnc> Fncs { get; set; }
        public virtual DbSet<Grp> Grps { get; set; }
        public virtual DbSet<Uaf> Uafs { get; set; }
        public virtual DbSet<Usg> Usgs { get; set; }
        public virtual DbSet<Loc> Locs { get; set; }
        public virtual DbSet<Img> Imgs { get; set; }
        public virtual DbSet<Stu> Stus { get; set; }
        public virtual DbSet<PsvTotem> PsvTotems { get; set; }
        public virtual DbSet<Ctf> Ctfs { get; set; }
        public virtual DbSet<FdiImg> FdiImgs { get; set; }
        public virtual DbSet<ImgPac> ImgPacs { get; set; }
        public virtual DbSet<ImgPsv> ImgPsvs { get; set; }
        public virtual DbSet<ImgCap> ImgCaps { get; set; }
        public virtual DbSet<Tdp> Tdps { get; set; }
        public virtual DbSet<FdiExm> FdiExms { get; set; }
        public virtual DbSet<Cax> Caxes { get; set; }

        /// <summary>
        /// The model depends on _tipoBanco. The model cache key includes _tipoBanco, so each
        /// database type gets its own model.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Only the exact string "ORACLE" switches the image column type. Every other value,
            // null included, keeps "image", and that value is passed to `ConfigureImgRcl` and
            // `ConfigureImg`.
            string mytype = "image";
            if (@"ORACLE".Equals(_tipoBanco))
            {
                mytype = "LONG RAW";
            }

            modelBuilder.ConfigurePac();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureFdl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureSmm();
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
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureImgRcl(mytype);
            modelBuilder.ConfigureImg(mytype);
            modelBuilder.ConfigureImgPac();
            modelBuilder.ConfigureImgPsv();
            modelBuilder.ConfigureFdiImg();
            modelBuilder.ConfigureImgCap();
            modelBuilder.ConfigureTdp();
            modelBuilder.ConfigureFdiExm();
            modelBuilder.ConfigureCax();

            // Runs after every Configure call so that every configured entity is renamed. For
            // example, a table "abc_def" with column "col_x" becomes "ABC_DEF" with "COL_X".
            if (@"ORACLE".Equals(this._tipoBanco))
            {
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    entity.SetTableName(entity.GetTableName().ToUpper());

                    foreach (var property in entity.GetProperties())
                        property.SetColumnName(property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName(), null)).ToUpper());
                }

            }
        }
        /// <summary>
        /// Conventions are configured before OnModelCreating. When _tipoBanco is null (options
        /// supplied from outside) the convention is not added.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            if ("SQLSERVER".Equals(_tipoBanco))
            {
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }
        }

        /// <summary>
        /// Builds the model cache key. EF builds the model once per distinct key and reuses it
        /// afterwards.
        /// </summary>
        private sealed class TipoBancoModelCacheKeyFactory : IModelCacheKeyFactory
        {
            /// <summary>
            /// The single-argument form delegates with `designTime` false, so it yields the same
            /// key as a runtime call.
            /// </summary>
            public object Create(DbContext context)
                => Create(context, false);

            /// <summary>
            /// Value tuples compare by their elements, so contexts of this type with "SQLSERVER"
            /// share one model, contexts with "ORACLE" share another, and a null `_tipoBanco` has
            /// its own.
            /// </summary>
            public object Create(DbContext context, bool designTime)
                => (context.GetType(), (context as SmartDbArquivosContext)?._tipoBanco, designTime);
        }
    }
}
