/*
 * Builds the Entity Framework context that holds most of the application's entity sets, with its
 * provider and model chosen per request from the Unidade stored in HttpContext.Items["unidade"].
 * OnConfiguring picks SQL Server for an exact "SQLSERVER" and Oracle otherwise, then records the
 * unit's connection data in public fields. OnModelCreating applies each entity's Configure
 * extension and, for Oracle, rewrites every table and column name to upper case.
 * ConfigureConventions and OnModelCreating both branch on _tipoBanco, so they depend on
 * OnConfiguring having set it earlier in the context's initialization.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;

namespace Smart.Database.Context;

public class SmartDbFilaDeEsperaContext : DbContext
{
    /// <summary>
    /// The null! initializer is always overwritten by the constructor.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor = null!;
    /// <summary>
    /// These fields are public so callers can read the connection data the context ended up with;
    /// they remain null if OnConfiguring found options already configured.
    /// </summary>
    public string? _connectionString;
    public string? _tipoBanco;
    public string? _versaoOracle;

    public SmartDbFilaDeEsperaContext(DbContextOptions<SmartDbFilaDeEsperaContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // When the options passed to the constructor already configure a provider, the request's
        // unit is ignored entirely.
        if (!optionsBuilder.IsConfigured)
        {
            // With no current request, or an item that is not a Unidade, unidade is null; no
            // provider is set and the fields below are assigned null.
            Unidade unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                unidade.MontarConnectionString();
                // Any value other than exactly "SQLSERVER", null included, is treated as Oracle.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility compatibility = OracleSQLCompatibility.DatabaseVersion12;
                    // A missing, empty or unparsable version leaves DatabaseVersion12; parsing
                    // ignores case.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out OracleSQLCompatibility parsed))
                    {
                        compatibility = parsed;
                    }
                    optionsBuilder.UseOracle(unidade.ConnectioString, opt => opt.UseOracleSQLCompatibility(compatibility));
                }
            }
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;
        }
    }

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

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        string imageType = "image";
        // The store type for binary columns is "LONG RAW" only for an exact "ORACLE", otherwise
        // "image".
        if ("ORACLE".Equals(_tipoBanco))
        {
            imageType = "LONG RAW";
        }

        // Only ConfigureImgRcl and ConfigureImg, at the end, receive the provider-dependent image
        // type.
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
        modelBuilder.ConfigureImgRcl(imageType);
        modelBuilder.ConfigureImg(imageType);

        // The upper-casing must follow every Configure call, since a name set after this loop
        // would keep its original case.
        if ("ORACLE".Equals(_tipoBanco))
        {

            // GetEntityTypes returns every entity in the model, including any EF added by
            // convention from the DbSet properties above, so those are upper-cased too.
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Pegue o nome da tabela atual e converta para maiúsculas
                var currentTableName = entity.GetTableName();
                entity.SetTableName(currentTableName.ToUpper());

                // Obtenha todas as propriedades da entidade
                foreach (var property in entity.GetProperties())
                {
                    // Converta os nomes das colunas para maiúsculas
                    var columnName = property.GetColumnName(Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(currentTableName));
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // The SQL Server convention depends on the same exact match used to choose the provider in
        // OnConfiguring.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }
}
