/*
 * Builds the Entity Framework context for the Nwa and Lwl entity sets, with its database provider
 * chosen per request from the Unidade stored in HttpContext.Items["unidade"]. OnConfiguring picks
 * SQL Server or Oracle and stores the unit's connection details in public fields. Model building
 * then reads _tipoBanco to decide whether all table and column names are upper-cased for Oracle.
 * ConfigureConventions reads it as well, adding BlankTriggerAddingConvention only for SQL Server.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore.Infrastructure;
using Smart.Database.ModelBuilderExtensions;
using Smart.Database.Models;

namespace Smart.Database.Context;

public class SmartDbLogWsContext : DbContext
{
    private readonly IHttpContextAccessor _httpContextAccessor = null!;
    public string? _connectionString;
    public string? _tipoBanco;
    public string? _versaoOracle;

    public SmartDbLogWsContext(DbContextOptions<SmartDbLogWsContext> options, IHttpContextAccessor httpContextAccessor)
        : base(options)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // When the injected options already set a provider, the unit is not consulted.
        if (!optionsBuilder.IsConfigured)
        {
            // unidade is null without a current request or a Unidade item, and then no provider is
            // configured here.
            Unidade unidade = _httpContextAccessor.HttpContext?.Items["unidade"] as Unidade;
            if (unidade != null)
            {
                unidade.MontarConnectionString();
                // Values other than exactly "SQLSERVER", including null, lead to the Oracle
                // provider.
                if (unidade.Tipobanco == "SQLSERVER")
                {
                    optionsBuilder.UseSqlServer(unidade.ConnectioString);
                }
                else
                {
                    OracleSQLCompatibility compatibility = OracleSQLCompatibility.DatabaseVersion12;
                    // The DatabaseVersion12 default is replaced only by a non-empty version that
                    // parses case-insensitively.
                    if (!string.IsNullOrEmpty(unidade.Versaooracle) && Enum.TryParse(unidade.Versaooracle, true, out OracleSQLCompatibility parsedCompatibility))
                    {
                        compatibility = parsedCompatibility;
                    }
                    optionsBuilder.UseOracle(unidade.ConnectioString, opt => opt.UseOracleSQLCompatibility(compatibility));
                }
                // Unlike an unconditional assignment, these run only when unidade exists, so a
                // null unidade leaves the fields at their earlier values, null on a fresh
                // instance.
                _connectionString = unidade.ConnectioString;
                _tipoBanco = unidade.Tipobanco;
                _versaoOracle = unidade.Versaooracle;
            }
        }
    }

    public virtual DbSet<Nwa> Nwas { get; set; }
    public virtual DbSet<Lwl> Lwls { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        string imageType = "image";
        if ("ORACLE".Equals(_tipoBanco))
        {
            imageType = "LONG RAW";
        }

        // Both entities must be configured before the renaming loop so that it upper-cases their
        // final names.
        modelBuilder.ConfigureLwl();
        modelBuilder.ConfigureNwa();

        if ("ORACLE".Equals(_tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Pegue o nome da tabela atual e converta para maiúsculas
                var currentTableName = entity.GetTableName();
                // currentTableName keeps the original name, which the column lookup below still
                // uses as its table identifier; for example, Tbl.Cd becomes TBL.CD.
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
        // Only an exact "SQLSERVER" adds the convention, matching the provider test in
        // OnConfiguring.
        if ("SQLSERVER".Equals(_tipoBanco))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }

}
