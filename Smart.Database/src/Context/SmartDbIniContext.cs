/*
 * Builds the Entity Framework context for the Ini and IniUsr entities, with its provider taken per
 * request from the Unidade in HttpContext.Items["unidade"]. OnConfiguring runs first during
 * initialization, choosing SQL Server or Oracle and storing the unit's connection string, bank
 * type and Oracle version in public fields. OnModelCreating then applies both entity
 * configurations and, when _tipoBanco is exactly "ORACLE", upper-cases all table and column names.
 * ConfigureConventions adds BlankTriggerAddingConvention only for SQL Server.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;

namespace Smart.Database.Context;

public class SmartDbIniContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor = null!;
    public string? _connectionString;
    public string? _tipoBanco;
    public string? _versaoOracle;

    public SmartDbIniContext(DbContextOptions<SmartDbIniContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // When the options already name a provider, nothing here runs and _tipoBanco stays null,
        // so the model gets no Oracle renaming and no SQL Server convention.
        if (!optionsBuilder.IsConfigured)
        {
            // A null unidade, when there is no request or no Unidade item, leaves the provider
            // unset and nulls the three fields.
            Unidade unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                unidade.MontarConnectionString();
                // Only an exact "SQLSERVER" selects SQL Server; every other value goes to Oracle.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility compatibility = OracleSQLCompatibility.DatabaseVersion12;
                    // The case-insensitive parse can only replace the DatabaseVersion12 default,
                    // never produce a failure.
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

    public virtual DbSet<Ini> Inis { get; set; }
    public virtual DbSet<IniUsr> IniUsrs { get; set; }


    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        string imageType = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            imageType = "LONG RAW";
        }

        // IniUsr is configured before Ini, and both before the renaming loop, which has to come
        // last to see their final names.
        modelBuilder.ConfigureIniUsr();
        modelBuilder.ConfigureIni();

        if ("ORACLE".Equals(_tipoBanco))
        {

            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Pegue o nome da tabela atual e converta para maiúsculas
                var currentTableName = entity.GetTableName();
                // currentTableName is captured before this rename and is reused as the table
                // identifier for the column lookups; for example, Tbl.Cd becomes TBL.CD.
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
        // This uses the same exact "SQLSERVER" test as the provider choice, so the two stay in
        // step.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }
}
