/*
 * Builds an Entity Framework context for the error and counter entities, choosing SQL Server or
 * Oracle from the Unidade object stored in the current HTTP request's Items under "unidade".
 * OnConfiguring selects the provider and copies the unit's connection string, bank type and Oracle
 * version into public fields. OnModelCreating and ConfigureConventions read _tipoBanco, so they
 * rely on OnConfiguring having run first, which EF does when it initializes the context. Oracle
 * gets upper-cased table and column names and a different binary store type, while SQL Server gets
 * BlankTriggerAddingConvention.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;

namespace Smart.Database.Context;

public class SmartDbErrContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor = null!;
    public string? _connectionString;
    public string? _tipoBanco;
    public string? _versaoOracle;

    public SmartDbErrContext(DbContextOptions<SmartDbErrContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // The whole block is skipped when the injected options already name a provider, and then
        // the three public fields stay null and the model is built as non-Oracle.
        if (!optionsBuilder.IsConfigured)
        {
            // unidade is null when no request is current or the item is not a Unidade; then no
            // provider is set here and the fields below receive null.
            Unidade unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                // ConnectioString is read only after this call.
                unidade.MontarConnectionString();
                // This is an exact, case-sensitive match: any other Tipobanco, including null,
                // takes the Oracle branch.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility compatibility = OracleSQLCompatibility.DatabaseVersion12;
                    // The default DatabaseVersion12 is replaced only when Versaooracle is
                    // non-empty and parses case-insensitively as an OracleSQLCompatibility value.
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

    public virtual DbSet<Err> Errs { get; set; }
    public virtual DbSet<Cnt> Cnts { get; set; }



    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Only an exact "ORACLE" switches the store type passed to ConfigureErr to "LONG RAW"; an
        // Oracle provider chosen for a value like "oracle" still gets "image".
        string imageType = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            imageType = "LONG RAW";
        }

        modelBuilder.ConfigureErr(imageType);
        modelBuilder.ConfigureCnt();

        if ("ORACLE".Equals(_tipoBanco))
        {

            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Pegue o nome da tabela atual e converta para maiúsculas
                var currentTableName = entity.GetTableName();
                // currentTableName keeps the name from before upper-casing, and the column lookup
                // below uses it as the table identifier; for example, table Tbl with column Cd
                // becomes TBL with column CD.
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
        // The convention is added only for an exact "SQLSERVER", the same test that selected the
        // SQL Server provider.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }
}
