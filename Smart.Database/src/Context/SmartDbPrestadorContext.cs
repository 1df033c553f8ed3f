/*
 * An Entity Framework Core context whose database provider is chosen per HTTP request from a
 * Unidade object stored in HttpContext.Items under "unidade". OnConfiguring reads that unit, picks
 * SQL Server or Oracle, and records the connection string, database type and Oracle version in
 * public fields. Model building in ConfigureConventions and OnModelCreating then reads _tipoBanco,
 * so it depends on OnConfiguring having run first. The model is assembled from one Configure
 * extension call per entity set, with Oracle-specific image column types and name casing.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;
using Microsoft.AspNetCore.Http;
using System.Security.AccessControl;

namespace Smart.Database.Context
{
    public class SmartDbPrestadorContext : DbContext
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// These three fields are filled by OnConfiguring and stay null when the options were
        /// already configured or no unit is on the request.
        /// </summary>
        public string _connectionString;
        public string _tipoBanco;
        public string _versaoOracle;

        public SmartDbPrestadorContext(
            DbContextOptions<SmartDbPrestadorContext> options,
            IHttpContextAccessor httpContextAccessor)
            : base(options)
        {
            _httpContextAccessor = httpContextAccessor;
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // When the injected options already name a provider, the request's unit is ignored and
            // the fields below are never set.
            if (!optionsBuilder.IsConfigured)
            {
                // HttpContext is null outside a request, and the "as" cast gives null when the
                // stored item is not a Unidade, so both cases skip provider selection.
                var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
               
                if (unidade != null)
                {
                    // This runs before ConnectioString is read, so the value passed to the
                    // provider and copied into _connectionString is the one present after this
                    // call.
                    unidade.MontarConnectionString();
                    // The match is exact and case-sensitive, so any other value, including
                    // "sqlserver" in lower case or null, takes the Oracle branch.
                    if (unidade.Tipobanco == "SQLSERVER")
                    {
                        optionsBuilder.UseSqlServer(unidade.ConnectioString);
                    }
                    else
                    {
                        OracleSQLCompatibility oracleVersion;
                        // The version text is parsed case-insensitively into the provider's
                        // compatibility enum. If it is empty or does not parse, no provider is
                        // configured at all.
                        if (!string.IsNullOrEmpty( unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out oracleVersion )){
                            optionsBuilder.UseOracle(unidade.ConnectioString, opt => {
                                opt.UseOracleSQLCompatibility(oracleVersion);
                            });
                        }
                    }
                }           
              
                // These assignments run even when the unit is null, leaving all three fields null.
                _connectionString = unidade?.ConnectioString;
                _tipoBanco = unidade?.Tipobanco;
                _versaoOracle = unidade?.Versaooracle;
            } 
        }

        public virtual DbSet<Pex> Pexs { get; set; } = null!;
        public virtual DbSet<Exs> Exss { get; set; } = null!;
        public virtual DbSet<Exm> Exms { get; set; } = null!;
        public virtual DbSet<Smk> Smks { get; set; } = null!;
        public virtual DbSet<Agd> Agds { get; set; } = null!;
        public virtual DbSet<Agm> Agms { get; set; } = null!;
        public virtual DbSet<Cnv> Cnvs { get; set; } = null!;
        public virtual DbSet<Osm> Osms { get; set; } = null!;
        public virtual DbSet<Pac> Pacs { get; set; } = null!;
        public virtual DbSet<Img> Imgs { get; set; } = null!;
        public virtual DbSet<ImgRcl> ImgRcls { get; set; } = null!;
        public virtual DbSet<Psv> Psvs { get; set; } = null!;
        public virtual DbSet<Rcl> Rcls { get; set; } = null!;
        public virtual DbSet<Rfe> Rfes { get; set; } = null!;
        public virtual DbSet<Smm> Smms { get; set; } = null!;
        public virtual DbSet<Str> Strs { get; set; } = null!;
        public virtual DbSet<Usr> Usrs { get; set; } = null!;
        public virtual DbSet<Usg> Usgs { get; set; } = null!;
        public virtual DbSet<Pdc> Pdcs { get; set; } = null!;
        public virtual DbSet<Acs> Acss { get; set; } = null!;
        public virtual DbSet<Cfg> Cfgs { get; set; } = null!;
        public virtual DbSet<Fnc> Fncs { get; set; } = null!;
        public virtual DbSet<Grp> Grps { get; set; } = null!;
        public virtual DbSet<Loc> Locs { get; set; } = null!;
        public virtual DbSet<Mfl> Mfls { get; set; } = null!;
        public virtual DbSet<Uaf> Uafs { get; set; } = null!;
        public virtual DbSet<Hab> Habs { get; set; } = null!;
        public virtual DbSet<Ctf> Ctfs { get; set; } = null!;
        public virtual DbSet<Esm> Esms { get; set; } = null!;
        public virtual DbSet<Esp> Esps { get; set; } = null!;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Only an exact "ORACLE" type selects LONG RAW. Every other value, including null,
            // uses "image", and this type is passed only to the Img and ImgRcl configurations.
            string tipoImgPsql = "image";
            string tipoImgOracle = "LONG RAW";
            string tipoImg = null;
            if ("ORACLE".Equals(_tipoBanco))
            {
                tipoImg = tipoImgOracle;
            }
            else
            {
                tipoImg = tipoImgPsql;
            }

            modelBuilder.ConfigurePex();
            modelBuilder.ConfigureExs();
            modelBuilder.ConfigureExm();
            modelBuilder.ConfigureSmk();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigureImg(tipoImg);
            modelBuilder.ConfigureImgRcl(tipoImg);
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureRfe();
            modelBuilder.ConfigureSmm();
            modelBuilder.ConfigureStr();
            modelBuilder.ConfigureUsr();
            modelBuilder.ConfigureUsg();
            modelBuilder.ConfigurePdc();
            modelBuilder.ConfigureAcs();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureFnc();
            modelBuilder.ConfigureGrp();
            modelBuilder.ConfigureLoc();
            modelBuilder.ConfigureMfl();
            modelBuilder.ConfigureUaf();
            modelBuilder.ConfigureHab();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureEsm();
            modelBuilder.ConfigureEsp();

            // On Oracle every table and column name is upper-cased after all entity configurations
            // have run, so names set by those configurations are also converted. For example, a
            // table "agd_x" becomes "AGD_X".
            if ("ORACLE".Equals(_tipoBanco))
            {
                foreach (var entity in modelBuilder.Model.GetEntityTypes())
                {
                    entity.SetTableName(entity.GetTableName()!.ToUpper());
                    foreach (var property in entity.GetProperties())
                    {
                        // The column lookup uses the table name that was already upper-cased on
                        // the line above, so it is done against the renamed table.
                        property.SetColumnName(property.GetColumnName(StoreObjectIdentifier
                            .Table(entity.GetTableName()!)).ToUpper()!);
                    }
                }
            }
        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // Like OnModelCreating, this relies on _tipoBanco set in OnConfiguring, and the
            // convention is added only for an exact "SQLSERVER" match.
            if("SQLSERVER".Equals(_tipoBanco)){
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }        
        }
    }
}
