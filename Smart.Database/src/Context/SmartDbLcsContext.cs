/*
 * Builds the Entity Framework context for the single Lcs entity set, choosing its provider from
 * the Unidade placed in HttpContext.Items["unidade"] for the current request. OnConfiguring
 * selects SQL Server or Oracle and records the unit's connection details in public fields.
 * OnModelCreating and ConfigureConventions read those details afterward. For Oracle, Lcs's binary
 * column gets "LONG RAW" and every name is upper-cased. For SQL Server,
 * BlankTriggerAddingConvention is registered.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;

namespace Smart.Database.Context;

public class SmartDbLcsContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor = null!;
    public string? _connectionString;
    public string? _tipoBanco;
    public string? _versaoOracle;

    public SmartDbLcsContext(DbContextOptions<SmartDbLcsContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Options configured before construction take precedence, and in that case the fields stay
        // null.
        if (!optionsBuilder.IsConfigured)
        {
            // A null unidade, from a missing request or item, means no provider is set and the
            // fields are cleared.
            Unidade unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                unidade.MontarConnectionString();
                // Any Tipobanco that is not exactly "SQLSERVER" is handled as Oracle.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility compatibility = OracleSQLCompatibility.DatabaseVersion12;
                    // Enum.TryParse writes the out variable even when it fails, so the failing
                    // case must restore DatabaseVersion12. An empty or null version skips the
                    // parse and keeps the default.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) && !Enum.TryParse(unidade.Versaooracle, true, out compatibility))
                    {
                        compatibility = OracleSQLCompatibility.DatabaseVersion12;
                    }
                    optionsBuilder.UseOracle(unidade.ConnectioString, opt => opt.UseOracleSQLCompatibility(compatibility));
                }
            }
            _connectionString = unidade?.ConnectioString;
            _tipoBanco = unidade?.Tipobanco;
            _versaoOracle = unidade?.Versaooracle;
        }
    }

    public virtual DbSet<Lcs> Lcs { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        string imageType = "image";
        // Only an exact "ORACLE" selects "LONG RAW" for the type passed to ConfigureLcs.
        if ("ORACLE".Equals(_tipoBanco))
        {
            imageType = "LONG RAW";
        }

        modelBuilder.ConfigureLcs(imageType);

        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Pegue o nome da tabela atual e converta para maiúsculas
                var currentTableName = entity.GetTableName();
                // The old name in currentTableName is still used below to look up each column; for
                // example, table Tbl with column Cd becomes TBL and CD.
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
        // The trigger convention follows the same exact "SQLSERVER" match that picked the
        // provider.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }
}
