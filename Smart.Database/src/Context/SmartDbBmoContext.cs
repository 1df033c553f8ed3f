/*
 * Binds an Entity Framework Core context to a SQL Server or Oracle database chosen per HTTP
 * request. OnConfiguring reads the Unidade object stored in the current request's Items under
 * "unidade", picks the provider from its Tipobanco and records the connection string, database
 * type and Oracle version in public fields. OnModelCreating and ConfigureConventions then read
 * _tipoBanco. This works because EF Core runs OnConfiguring when the context initializes, before
 * it builds the model. For Oracle, the model step also upper-cases every table and column name
 * after all entity configurations have run.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.AspNetCore.Http;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context;

public class SmartDbBmoContext : DbContext
{
    /// <summary>
    /// Injected so that OnConfiguring can reach the per-request Unidade; the context does not use
    /// it for anything else.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;

    public SmartDbBmoContext(
        DbContextOptions<SmartDbBmoContext> options, IHttpContextAccessor httpContextAccessor) : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    /// <summary>
    /// These three fields are set only when OnConfiguring finds a Unidade; otherwise they stay
    /// null, and the model is then built with SQL Server-style defaults and no extra convention.
    /// </summary>
    public string _connectionString;
    public string _tipoBanco;
    public string _versaoOracle;

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skips everything when the options passed to the constructor already chose a provider, so
        // the fields below stay unset in that case.
        if (!optionsBuilder.IsConfigured)
        {
            // The value is null when there is no HttpContext, the key is missing, or the item is
            // not a Unidade.
            var unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != default)
            {
                // Called before ConnectioString is read below, so both provider branches use the
                // value it leaves on the Unidade.
                unidade.MontarConnectionString();
                // The comparison is exact and case-sensitive: "SqlServer", null or any other value
                // all take the Oracle branch.
                if ("SQLSERVER".Equals(unidade.Tipobanco))
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                else
                {
                    // This is the fallback compatibility level for when Versaooracle is empty or
                    // does not parse.
                    var versaooracle = (OracleSQLCompatibility)1;
                    // The parsed level is used only when Versaooracle names an OracleSQLCompatibility
                    // member, matched case-insensitively.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle)
                        && Enum.TryParse(unidade.Versaooracle, true, out OracleSQLCompatibility versaoLida))
                        versaooracle = versaoLida;
                    optionsBuilder.UseOracle(unidade.ConnectioString, opt => opt.UseOracleSQLCompatibility(versaooracle));
                }

                // These are recorded after the provider is chosen; OnModelCreating and
                // ConfigureConventions read _tipoBanco later in the same context's setup.
                _connectionString = unidade.ConnectioString;
                _tipoBanco = unidade.Tipobanco;
                _versaoOracle = unidade.Versaooracle;
            }
        }
    }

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

        // Entity configurations for ImgRcl, Img and Lwdw take this store type for their binary
        // columns: "image" by default and "LONG RAW" when _tipoBanco is exactly "ORACLE".
        var imageSqlType = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            imageSqlType = "LONG RAW";
        }

        modelBuilder.ConfigureRcd();
        modelBuilder.ConfigureRcl();
        modelBuilder.ConfigureCfg();
        modelBuilder.ConfigureCnv();
        modelBuilder.ConfigureAgd();
        modelBuilder.ConfigureAgm();
        modelBuilder.ConfigureImgRcl(imageSqlType);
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
        modelBuilder.ConfigureImg(imageSqlType);
        modelBuilder.ConfigureStu();
        modelBuilder.ConfigureAtr();
        modelBuilder.ConfigureLdf();
        modelBuilder.ConfigureVdf();
        modelBuilder.ConfigureDsc();
        modelBuilder.ConfigureDic();
        modelBuilder.ConfigurePsv();
        modelBuilder.ConfigureLwdw(imageSqlType);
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

        // Runs after every Configure call so that it sees the final names; for example, a table
        // "rcd" with column "nome" becomes "RCD" with "NOME".
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName()!.ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    // The column name is looked up against the table name that was upper-cased
                    // just above, which is why the table is renamed before its columns.
                    var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entity.GetTableName()!, null));
                    property.SetColumnName(columnName!.ToUpper());
                }
            }
        }
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            // Added only for SQL Server. The factory's service-provider argument is ignored, so
            // each model build gets a new convention instance.
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
