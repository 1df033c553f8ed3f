/*
 * Binds an Entity Framework Core context that covers the `Aud` and `Mot` entities plus most of the
 * file-context entities to the database of the unit stored in `HttpContext.Items["unidade"]`.
 * `OnConfiguring` chooses SQL Server or Oracle and records the unit's connection string, database
 * type and Oracle version, then replaces the model cache key factory. `OnModelCreating` and
 * `ConfigureConventions` read `_tipoBanco` to pick the image column type, Oracle upper-casing and
 * the SQL Server convention. The per-type cache key means those choices are made once for each
 * database type and not once for the whole context type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Smart.Database.Models;
using Oracle.EntityFrameworkCore.Metadata;
using Oracle.EntityFrameworkCore;
using Microsoft.AspNetCore.Http;
using Smart.Database;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context
{
    public class SmartDbAudContext : DbContext
    {

        /// <summary>
        /// Used only in `OnConfiguring` to reach the request items holding the unit.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        public string _connectionString;

        /// <summary>
        /// Read by the model building methods and by the cache key factory. It remains null when
        /// the options come already configured from outside.
        /// </summary>
        public string _tipoBanco;

        public string _versaoOracle;

        public SmartDbAudContext(DbContextOptions<SmartDbAudContext> options, IHttpContextAccessor httpContextAccessor)
            : base(options)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {

            // Options configured by the caller bypass the unit lookup, the field assignments and
            // the cache key replacement.
            if (!optionsBuilder.IsConfigured)
            {
                // Without a current request, or with no matching item of that type, `unidade` is
                // null.
                var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
                if (unidade != null)
                {
                    // Called first so that `ConnectioString` is ready for the provider calls
                    // below.
                    unidade.MontarConnectionString();                   

                    // Case-sensitive comparison. Every other value takes the Oracle route.
                    if (unidade.Tipobanco == "SQLSERVER")
                    {
                        optionsBuilder.UseSqlServer(unidade.ConnectioString);
                    }
                    else
                    {
                        OracleSQLCompatibility oracleCompatibility;
                        // Case-insensitive enum parse. An empty version or one that names no
                        // member leaves the provider unset by this branch.
                        if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out oracleCompatibility))
                        {
                            optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                            {
                                opt.UseOracleSQLCompatibility(oracleCompatibility);
                            });
                        }
                    }
                }

                // Stores the unit's values on the instance so later model building and key
                // creation can read them.
                _connectionString = unidade.ConnectioString;
                _tipoBanco = unidade.Tipobanco;
                _versaoOracle = unidade.Versaooracle;
                // Registered inside the same `IsConfigured` branch, so only self-configured
                // instances get the per-type cache key.
                optionsBuilder.ReplaceService<IModelCacheKeyFactory, TipoBancoModelCacheKeyFactory>();
            }
        }

        /// <summary>
        /// Makes the cached model depend on `_tipoBanco` as well as on the context type.
        /// </summary>
        private sealed class TipoBancoModelCacheKeyFactory : IModelCacheKeyFactory
        {
            public object Create(DbContext context, bool designTime)
                => (context.GetType(), (context as SmartDbAudContext)?._tipoBanco, designTime);
        }

        public virtual DbSet<Aud> Auds { get; set; } = null!;
        public virtual DbSet<Mot> Mots { get; set; } = null!;

        /// <summary>
        /// This set and `Usrs` below share the `Usr` entity type, and `ConfigureUsr` is called once
        /// for it.
        /// </summary>
        public virtual DbSet<Usr> Usr { get; set; } = null!;
        public virtual DbSet<Psv> Psvs { get; set; }
        public virtual DbSet<Str> Strs { get; set; }
        public virtual DbSet<Grp> Grps { get; set; }

        ////Pasta do BD ARQ
        public virtual DbSet<Pac> Pacs { get; set; } = null!;
        public virtual DbSet<Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Fdl> Fdls { get; set; } = null!;
        public virtual DbSet<Cfg> Cfgs { get; set; } = null!;
        public virtual DbSet<Agd> Agds { get; set; } = null!;
        public virtual DbSet<Agm> Agms { get; set; } = null!;
        public virtual DbSet<Cax> Caxs { get; set; } = null!;
        public virtual DbSet<ImgRcl> ImgRcls { get; set; } = null!;
        public virtual DbSet<Osm> Osms { get; set; } = null!;
        public virtual DbSet<Rcl> Rcls { get; set; } = null!;
        public virtual DbSet<Smk> Smks { get; set; } = null!;
        public virtual DbSet<Smm> Smms { get; set; } = null!;
        public virtual DbSet<Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Fle> Fles { get; set; } = null!;
        public virtual DbSet<Mfl> Mfls { get; set; } = null!;
        public virtual DbSet<Pdc> Pdcs { get; set; } = null!;
        public virtual DbSet<Rfe> Rfes { get; set; } = null!;
        public virtual DbSet<Acs> Acs { get; set; } = null!;
        public virtual DbSet<Fnc> Fncs { get; set; } = null!;
        public virtual DbSet<Uaf> Uafs { get; set; } = null!;
        public virtual DbSet<Usg> Usgs { get; set; } = null!;
        public virtual DbSet<Loc> Locs { get; set; } = null!;
        public virtual DbSet<Img> Imgs { get; set; } = null!;
        public virtual DbSet<Stu> Stus { get; set; } = null!;
        public virtual DbSet<PsvTotem> PsvTotems { get; set; } = null!;
        public virtual DbSet<Ctf> Ctfs { get; set; } = null!;
        public virtual DbSet<FdiImg> FdiImgs { get; set; } = null!;
        public virtual DbSet<ImgPac> ImgPacs { get; set; } = null!;
        public virtual DbSet<ImgPsv> ImgPsvs { get; set; } = null!;
        public virtual DbSet<ImgCap> ImgCaps { get; set; } = null!;
        public virtual DbSet<Tdp> Tdps { get; set; } = null;

        /// <summary>
        /// Same dependence on _tipoBanco as the file context. The model is cached per context type
        /// and _tipoBanco, so each database type gets its own model.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // "LONG RAW" replaces the default "image" only for the exact value "ORACLE". The
            // chosen type reaches `ConfigureImgRcl` and `ConfigureImg`.
            string mytype = "image";
            if (@"ORACLE".Equals(_tipoBanco))
            {
                mytype = "LONG RAW";
            }
            // `Aud` and `Mot` are configured first, then the shared entities, and the Oracle
            // renaming comes after all of them.
            modelBuilder.ConfigureAud();
            modelBuilder.ConfigureMot();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigureFdl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureSmm();
            modelBuilder.ConfigureFle();
            modelBuilder.ConfigureMfl();
            modelBuilder.ConfigurePdc();
            modelBuilder.ConfigureRfe();
            modelBuilder.ConfigureAcs();
            modelBuilder.ConfigureFnc();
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


            // Upper-cases every table and column name of the entities configured above, for
            // example "abc_def" to "ABC_DEF".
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
        /// This runs before OnModelCreating. When _tipoBanco is null (options supplied from
        /// outside) the convention is not added.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // `_tipoBanco` is set by `OnConfiguring` before model building begins. Because the
            // model is cached per `_tipoBanco`, the convention is present only in the SQL Server
            // model.
            if ("SQLSERVER".Equals(_tipoBanco))
            {
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }
        }
    }
}
