/*
 * Builds an Entity Framework Core context whose database provider is chosen per HTTP request from
 * the Unidade object stored in the request's Items. OnConfiguring picks SQL Server or Oracle from
 * that object and copies its connection string, database type and Oracle version into the public
 * fields. OnModelCreating and ConfigureConventions then read _tipoBanco to pick the binary column
 * type, upper-case Oracle names and add a convention for SQL Server only. This works because EF
 * Core runs OnConfiguring before it builds the model.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;

namespace Smart.Database.Context;

public class SmartDbBulContext : DbContext
{
    /// <summary>
    /// These three fields are set only by OnConfiguring. They become null when there is no unit,
    /// and stay null when the options arrived already configured, because OnConfiguring then skips
    /// its block.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;
    private readonly IHttpContextAccessor _httpContextAccessor;

    /// <summary>
    /// If the injected options already pick a provider, IsConfigured is true and the request's unit
    /// is never read.
    /// </summary>
    public SmartDbBulContext(DbContextOptions<SmartDbBulContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        if (!optionsBuilder.IsConfigured)
        {
            // With no HTTP context, or no Unidade under the "unidade" key, user is null and no
            // provider is configured here.
            var user = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (user != null)
            {
                // This runs before ConnectioString is read, so the string is built from the unit's
                // current data.
                user.MontarConnectionString();

                // The match is exact and case-sensitive. Any other value, including null, goes to
                // the Oracle branch.
                if (user.Tipobanco == "SQLSERVER")
                    optionsBuilder.UseSqlServer(user.ConnectioString);
                else
                {
                    OracleSQLCompatibility compatibility;

                    // Oracle is configured only when Versaooracle parses, ignoring case, to an
                    // OracleSQLCompatibility value. An empty or unmatched version leaves the
                    // builder without a provider.
                    if (!string.IsNullOrEmpty(user.Versaooracle) && Enum.TryParse(user.Versaooracle, true, out compatibility))
                    {
                        optionsBuilder.UseOracle(user.ConnectioString, opt =>
                        {
                            opt.UseOracleSQLCompatibility(compatibility);
                        });
                    }
                }
            }
            
            // These are assigned even when user is null, which clears them. Because OnConfiguring
            // runs first, OnModelCreating and ConfigureConventions see these values.
            _connectionString = user?.ConnectioString;
            _tipoBanco = user?.Tipobanco;
            _versaoOracle = user?.Versaooracle;
        }

    }

    /// <summary>
    /// The entity sets have no logic of their own. Their table and column mappings come from the
    /// Configure extension calls in OnModelCreating.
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
        // "image" is the default for SQL Server and for a null or unknown _tipoBanco. Only the
        // exact text "ORACLE" switches it to "LONG RAW".
        string tipoCampo = "image";

        if ("ORACLE".Equals(_tipoBanco))
            tipoCampo = "LONG RAW";

        modelBuilder.ConfigureRcd();

        modelBuilder.ConfigureRcl();

        modelBuilder.ConfigureCfg();

        modelBuilder.ConfigureCnv();

        modelBuilder.ConfigureAgd();

        modelBuilder.ConfigureAgm();

        // Only ImgRcl, Img and Lwdw receive the provider-specific binary column type.
        modelBuilder.ConfigureImgRcl(tipoCampo);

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

        modelBuilder.ConfigureImg(tipoCampo);

        modelBuilder.ConfigureStu();

        modelBuilder.ConfigureAtr();

        modelBuilder.ConfigureLdf();

        modelBuilder.ConfigureVdf();

        modelBuilder.ConfigureDsc();

        modelBuilder.ConfigureDic();

        modelBuilder.ConfigurePsv();

        modelBuilder.ConfigureLwdw(tipoCampo);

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

        // This runs after every Configure call, so any names those calls set are the ones that get
        // upper-cased.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Forçar nomes de tabelas em maiúsculas
                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // Forçar nomes de colunas em maiúsculas
                    var storeId = Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName());
                    // The column name is looked up for that specific table, so a name set for this
                    // table by a Configure call is the one that gets upper-cased.
                    var columnName = property.GetColumnName(storeId);
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }
    /// <summary>
    /// EF Core calls this before OnModelCreating, and after OnConfiguring has set _tipoBanco. The
    /// convention is added only for "SQLSERVER", so Oracle and unconfigured contexts build their
    /// model without it.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }

}
