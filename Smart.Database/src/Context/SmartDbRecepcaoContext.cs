/*
 * Gives EF Core a context whose database provider is chosen per request from a "unidade" object
 * stored in HttpContext.Items, either SQL Server or Oracle with a parsed compatibility level.
 * OnConfiguring records the chosen connection string, database type and Oracle version in public
 * fields. OnModelCreating and ConfigureConventions read the recorded type to pick the image column
 * type, uppercase Oracle table and column names, and add a convention for SQL Server only.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context
{


    public class SmartDbRecepcaoContext : DbContext
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// These three fields stay null until OnConfiguring runs without preconfigured options, and
        /// again when no unidade is found.
        /// </summary>
        public string? _connectionString;
        public string? _tipoBanco;
        public string? _versaoOracle;

        public SmartDbRecepcaoContext(DbContextOptions<SmartDbRecepcaoContext> options, IHttpContextAccessor httpContextAccessor)
            : base(options)
        {
            _httpContextAccessor = httpContextAccessor;
        }
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // When options were already supplied, for example through DI, none of the per-request
            // setup runs and the fields keep their previous values.
            if (!optionsBuilder.IsConfigured)
            {
                // The "as" cast yields null when there is no HttpContext, no "unidade" item, or an
                // item of another type; then no provider is configured here.
                var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
                if (unidade is not null)
                {
                    // This call comes before ConnectioString is read by either provider branch
                    // below.
                    unidade.MontarConnectionString();
                    // The match is exact and case-sensitive, so "sqlserver", null or any other
                    // value falls through to the Oracle branch.
                    if ("SQLSERVER".Equals(unidade.Tipobanco))
                        optionsBuilder.UseSqlServer(unidade.ConnectioString);
                    else
                    {
                        OracleSQLCompatibility versaoOracle;
                        // Parsing ignores case; an empty or unparseable version leaves the Oracle
                        // branch without any provider configured.
                        if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out versaoOracle))
                        {
                            optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                            {
                                opt.UseOracleSQLCompatibility(versaoOracle);
                            });

                        }
                    }

                }

                // These assignments also run when unidade is null, which resets the fields to
                // null.
                _connectionString = unidade?.ConnectioString;
                _tipoBanco = unidade?.Tipobanco;
                _versaoOracle = unidade?.Versaooracle;


            }


        }


        /// <summary>
        /// Most sets here have a matching Configure call in OnModelCreating.
        /// </summary>
        public virtual DbSet<Cfg> Cfgs { get; set; }
        public virtual DbSet<Agd> Agds { get; set; }
        public virtual DbSet<Agm> Agms { get; set; }
        public virtual DbSet<Cax> Caxs { get; set; }
        public virtual DbSet<ImgRcl> ImgRcls { get; set; }
        public virtual DbSet<Osm> Osms { get; set; }
        public virtual DbSet<Pac> Pacs { get; set; }
        public virtual DbSet<Psv> Psvs { get; set; }
        public virtual DbSet<Rcl> Rcls { get; set; }
        public virtual DbSet<Smk> Smks { get; set; }
        public virtual DbSet<Smm> Smms { get; set; }
        public virtual DbSet<Usr> Usrs { get; set; }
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
        public virtual DbSet<Mot> Mots { get; set; }
        public virtual DbSet<Aud> Auds { get; set; }
        public virtual DbSet<StrParm> StrParms { get; set; }
        public virtual DbSet<CepTit> CepTits { get; set; }
        public virtual DbSet<Ssc> Ssc { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // This column type is passed only to ConfigureImgRcl and ConfigureImg; "LONG RAW" is
            // used only when the recorded type is exactly "ORACLE".
            var imgType = "image";
            if ("ORACLE".Equals(_tipoBanco))
                imgType = "LONG RAW";

            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureOsm();
            modelBuilder.ConfigurePac();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureRcl();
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
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigurePsvTotem();
            modelBuilder.ConfigureCtf();
            modelBuilder.ConfigureImgRcl(imgType);
            modelBuilder.ConfigureImg(imgType);
            modelBuilder.ConfigureMot();
            modelBuilder.ConfigureAud();
            modelBuilder.ConfigureStrParm();
            modelBuilder.ConfigureCepTit();
            modelBuilder.ConfigureSsc();

            // Oracle was selected for any type other than "SQLSERVER", but uppercasing happens
            // only for the exact string "ORACLE". For example, a table named "Pac" with a column
            // "Nome" becomes "PAC" with "NOME".
            if ("ORACLE".Equals(_tipoBanco))
                foreach (var table in modelBuilder.Model.GetEntityTypes())
                {
                    // The table is renamed first, so the StoreObjectIdentifier built below uses
                    // the uppercased name when each column name is resolved.
                    table.SetTableName(table.GetTableName().ToUpper());
                    foreach (var prop in table.GetProperties())
                        prop.SetColumnName(prop.GetColumnName(StoreObjectIdentifier.Table(table.GetTableName())).ToUpper());
                }

        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // The convention is added only when the recorded type is exactly "SQLSERVER", and
            // _tipoBanco must already be set by OnConfiguring when this runs.
            if ("SQLSERVER".Equals(_tipoBanco))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
