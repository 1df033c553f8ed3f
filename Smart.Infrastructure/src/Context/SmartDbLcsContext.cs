/*
 * Defines a second Entity Framework Core context that holds only the Lcs set and is built like the
 * descriptor context. The database type from InfoBancoService chooses the type string passed to
 * ConfigureLcs, upper-cases table and column names for "ORACLE", and adds
 * BlankTriggerAddingConvention for "SQLSERVER".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbLcsContext : DbContext
{
    private readonly InfoBancoService _infoBancoService;
    public SmartDbLcsContext(DbContextOptions<SmartDbLcsContext> options, InfoBancoService infoBancoService) : base(options)
    {
        _infoBancoService = infoBancoService;
    }

    public virtual DbSet<Lcs> Lcs { get; set; }
    
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        string imageType = "image";
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            imageType = "LONG RAW";
        }
        
        // This is the only mapping in the context, so imageType reaches only the Lcs
        // configuration.
        modelBuilder.ConfigureLcs(imageType);

        // This runs after ConfigureLcs so that the names it set are the ones that get upper-cased.
        if ("ORACLE".Equals(_infoBancoService._tipoBanco))
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToUpper()); //ORACLE é case sensitive

                foreach (var property in entity.GetProperties())
                {
                    // Força o nome da coluna para maiúsculas
                    var columnName = property.GetColumnName(
                        StoreObjectIdentifier.Table(entity.GetTableName()));
                    property.SetColumnName(columnName.ToUpper());
                }
            }
        }
    }
    
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // The comparison is exact and case-sensitive, so "SqlServer" or any other value adds no
        // convention.
        if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
        {
            configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }

    }
}
