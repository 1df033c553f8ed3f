/*
 * Builds the Entity Framework Core model for a context with two entity types, whose mappings come
 * from ConfigureLwl and ConfigureNwa. Unlike SmartDbAudContext and SmartDbErrContext, it chooses
 * and passes no binary column type. For Oracle, every table and column name is uppercased after
 * both mappings run. For SQL Server, BlankTriggerAddingConvention is added to the conventions.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbLogWsContext : DbContext
    {
        private readonly InfoBancoService _infoBancoService;

        public SmartDbLogWsContext(DbContextOptions<SmartDbLogWsContext> options, InfoBancoService infoBancoService) : base(options)
        {
            _infoBancoService = infoBancoService;
        }



        public virtual DbSet<Nwa> Nwas { get; set; } = null!;
        public virtual DbSet<Lwl> Lwls { get; set; } = null!;
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.ConfigureLwl();
            modelBuilder.ConfigureNwa();


            // The comparison is case-sensitive, so a value such as "Oracle" leaves the names
            // exactly as the mappings set them.
            if ("ORACLE".Equals(_infoBancoService._tipoBanco))
            {
                foreach (var entityType in modelBuilder.Model.GetEntityTypes())
                {
                    entityType.SetTableName(entityType.GetTableName().ToUpper());

                    foreach (var property in entityType.GetProperties())
                    {
                        var columnName = property.GetColumnName(StoreObjectIdentifier.Table(entityType.GetTableName()));
                        property.SetColumnName(columnName.ToUpper());
                    }
                }
            }

        }

        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            // With a null _tipoBanco this line throws, while the Oracle check above tolerates
            // null.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
