/*
 * Builds a second Entity Framework Core context over four entity sets, with the same per-request
 * provider choice as the other context: OnConfiguring reads the Unidade stored under "unidade" in
 * HttpContext.Items, picks SQL Server or Oracle, and records the connection string, bank type and
 * Oracle version in public fields. OnModelCreating and ConfigureConventions read the bank type
 * afterward, upper-casing Oracle names and adding the trigger convention only for SQL Server.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.Models;
using Smart.Database.ModelBuilderExtensions;

namespace Smart.Database.Context;

public class SmartDbEmpContext : DbContext
{

    private readonly IHttpContextAccessor _httpContextAccessor;

    public string? _connectionString;

    public string? _tipoBanco;

    public string? _versaoOracle;

    public SmartDbEmpContext(
        DbContextOptions<SmartDbEmpContext> options,
        IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Skipped when the options already set a provider, leaving the fields null and the model
        // in its default casing.
        if (!optionsBuilder.IsConfigured)
        {
            var connInfo = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;

            if (connInfo != null)
            {
                connInfo.MontarConnectionString();

                if (connInfo.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(connInfo.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility oracleSQLCompatibility;

                    // An empty version, or one that does not parse ignoring case, leaves the
                    // context with no provider set here.
                    if (!string.IsNullOrEmpty(connInfo.Versaooracle) && Enum.TryParse(connInfo.Versaooracle, true, out oracleSQLCompatibility))
                    {
                        optionsBuilder.UseOracle(connInfo.ConnectioString, opt =>
                            opt.UseOracleSQLCompatibility(oracleSQLCompatibility));
                    }
                }
            }

            // Set even when connInfo is null, so each of the three fields then holds null.
            _connectionString = connInfo?.ConnectioString;
            _tipoBanco = connInfo?.Tipobanco;
            _versaoOracle = connInfo?.Versaooracle;

        }
    }

    public virtual DbSet<SmkEmpTerc> SmkEmpTercs { get; set; }

    public virtual DbSet<Emp> Emps { get; set; }


    public virtual DbSet<CtrSsStr> CtrSsStrs { get; set; }

    public virtual DbSet<CtrSs> CtrSss { get; set; }

    /// <summary>
    /// Unlike the other context, no binary column type is chosen here, since none of these four
    /// mappings takes one.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.ConfigureEmp();
        modelBuilder.ConfigureSmkEmpTerc();
        modelBuilder.ConfigureCtrSscStr();
        modelBuilder.ConfigureCtrSs();

        // Must follow the four mapping calls; it upper-cases each table name, then each column
        // resolved against the new table name.
        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {

                entity.SetTableName(entity.GetTableName().ToUpper());

                foreach (var property in entity.GetProperties())
                {
                    string columnName = property.GetColumnName(
                        Microsoft.EntityFrameworkCore.Metadata.StoreObjectIdentifier.Table(entity.GetTableName())
                    );
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }

    }

    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Added only for an exact "SQLSERVER"; ConfigureConventions runs before OnModelCreating.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(
                _ => new BlankTriggerAddingConvention());
        }
    }
}
