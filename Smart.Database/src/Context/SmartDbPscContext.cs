/*
 * Builds an Entity Framework Core context whose database provider is chosen per request.
 * OnConfiguring reads a Unidade from the current HttpContext items, builds its connection string
 * and picks SQL Server or Oracle. It then copies the connection string, database type and Oracle
 * version into public fields. OnModelCreating and ConfigureConventions read the database type from
 * those fields, so they depend on OnConfiguring having run first. The model is put together from
 * Configure extension methods, using a binary column type that depends on the provider; for
 * Oracle, table and column names are then upper-cased.
 */
#nullable disable
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Database.Metadata;
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database;
using Smart.Database.ModelBuilderExtensions;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Database.Context
{
    /// <summary>
    /// Context for one unit's database, whose connection details come from the request rather than
    /// from fixed options.
    /// </summary>
    public class SmartDbPscContext : DbContext
    {
        /// <summary>
        /// Kept so OnConfiguring can reach the current request's items, where the Unidade is
        /// expected under the key "unidade".
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;

        public SmartDbPscContext(DbContextOptions<SmartDbPscContext> options, IHttpContextAccessor httpContextAccessor) : base(options)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // When the injected options already configure a provider, this whole block is skipped
            // and the three fields below stay null. OnModelCreating then uses "image" with no
            // upper-casing, and ConfigureConventions adds nothing.
            if (!optionsBuilder.IsConfigured)
            {
                // unidade is null when there is no current HttpContext or when the stored item is
                // not a Unidade. In that case no provider is set here.
                Unidade? unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

                if (unidade != null)
                {
                    // Called before ConnectioString is read, both for the provider call below and
                    // for the field copy after the if.
                    unidade.MontarConnectionString();

                    // Only the exact text "SQLSERVER" selects SQL Server. Any other value,
                    // including null, takes the Oracle branch.
                    if (unidade.Tipobanco == "SQLSERVER")
                    {
                        _ = optionsBuilder.UseSqlServer(unidade.ConnectioString);
                    }
                    else
                    {
                        // Database version 19 is used when Versaooracle is null or empty.
                        // Otherwise the text is parsed case-insensitively, so "databaseversion21"
                        // matches DatabaseVersion21.
                        OracleSQLCompatibility oracleSQLCompatibility = OracleSQLCompatibility.DatabaseVersion19;
                        if (!string.IsNullOrEmpty(unidade.Versaooracle))
                            _ = System.Enum.TryParse(unidade.Versaooracle, true, out oracleSQLCompatibility);

                        _ = optionsBuilder.UseOracle(unidade.ConnectioString, opt =>
                        {
                            _ = opt.UseOracleSQLCompatibility(oracleSQLCompatibility);
                        });
                    }
                }

                // These copies are set even when unidade is null, in which case all three become
                // null. OnModelCreating and ConfigureConventions read _tipoBanco from here.
                _connectionString = unidade?.ConnectioString;
                _tipoBanco = unidade?.Tipobanco;
                _versaoOracle = unidade?.Versaooracle;
            }
        }

        /// <summary>
        /// Public fields that carry the unit's settings from OnConfiguring into model building;
        /// nothing else in this class writes them.
        /// </summary>
        public string _connectionString;
        public string _tipoBanco;
        public string _versaoOracle;

        /// <summary>
        /// Most of these entity types have a matching Configure extension call in OnModelCreating
        /// that supplies their table and column mapping.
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
        public virtual DbSet<Bus> Buss { get; set; }
        public virtual DbSet<Apl> Apls { get; set; }
        public virtual DbSet<Apm> Apms { get; set; }
        public virtual DbSet<Bul> Buls { get; set; }
        public virtual DbSet<Bun> Buns { get; set; }
        public virtual DbSet<Bvi> Bvis { get; set; }
        public virtual DbSet<Psc> Pscs { get; set; }
        public virtual DbSet<Bmo> Bmos { get; set; }
        public virtual DbSet<Emp> Emps { get; set; }
        public virtual DbSet<Gcc> Gccs { get; set; }
        public virtual DbSet<Cde> Cdes { get; set; }
        public virtual DbSet<Adp> Adps { get; set; }
        public virtual DbSet<AdpCid> AdpCids { get; set; }
        public virtual DbSet<Esq> Esqs { get; set; }
        public virtual DbSet<NexoPsc> NexoPscs { get; set; }
        public virtual DbSet<NexoDoc> NexoDocs { get; set; }
        public virtual DbSet<NexoReceita> NexoReceitas { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The binary column type passed to the ImgRcl, Img and Lwdw configurations: "image"
            // for SQL Server, or when _tipoBanco is null or any value other than "ORACLE", and
            // "LONG RAW" for Oracle.
            var imageFieldType = "image";
            if ("ORACLE".Equals(_tipoBanco))
            {
                imageFieldType = "LONG RAW";
            }

            // Each call applies one entity's mapping to the same ModelBuilder. The upper-casing
            // pass below must come after all of them so that it sees every final table and column
            // name.
            modelBuilder.ConfigureCde();
            modelBuilder.ConfigureGcc();
            modelBuilder.ConfigureEmp();
            modelBuilder.ConfigureRcd();
            modelBuilder.ConfigureRcl();
            modelBuilder.ConfigureCfg();
            modelBuilder.ConfigureCnv();
            modelBuilder.ConfigureAgd();
            modelBuilder.ConfigureAgm();
            modelBuilder.ConfigureImgRcl(imageFieldType);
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
            modelBuilder.ConfigureImg(imageFieldType);
            modelBuilder.ConfigureStu();
            modelBuilder.ConfigureAtr();
            modelBuilder.ConfigureLdf();
            modelBuilder.ConfigureVdf();
            modelBuilder.ConfigureDsc();
            modelBuilder.ConfigureDic();
            modelBuilder.ConfigurePsv();
            modelBuilder.ConfigureLwdw(imageFieldType);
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
            modelBuilder.ConfigureBus();
            modelBuilder.ConfigureAdp();
            modelBuilder.ConfigureAdpCid();
            modelBuilder.ConfigureEsq();
            modelBuilder.ConfigureNexoPsc();
            modelBuilder.ConfigureNexoDoc();
            modelBuilder.ConfigureNexoReceita();

            // The test is case-sensitive. A Tipobanco of "oracle" selects the Oracle provider in
            // OnConfiguring, yet skips this upper-casing because it is not exactly "ORACLE".
            if ("ORACLE".Equals(_tipoBanco))
            {
                foreach (var item in modelBuilder.Model.GetEntityTypes())
                {
                    // Example: a table mapped as "Pac" becomes "PAC".
                    item.SetTableName(item.GetTableName().ToUpper());
                    foreach (var prop in item.GetProperties())
                    {
                        // The identifier is built from the table name already upper-cased above,
                        // so each column name is looked up under the renamed table. A column
                        // "nome" on "PAC" becomes "NOME".
                        var storeId = StoreObjectIdentifier.Table(item.GetTableName(), null);
                        var columnName = prop.GetColumnName(storeId);
                        prop.SetColumnName(columnName.ToUpper());
                    }
                }
            }
        }

        /// <summary>
        /// Runs during model building and reads the _tipoBanco field set in OnConfiguring.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            if ("SQLSERVER".Equals(_tipoBanco))
            {
                // The convention is registered only for SQL Server, and a new instance is created
                // through the factory delegate.
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
            }
        }
    }
}
