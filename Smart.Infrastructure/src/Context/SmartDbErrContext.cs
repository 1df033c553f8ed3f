/*
 * Builds the Entity Framework Core model for a context with two entity types, following the same
 * database-dependent steps as SmartDbAudContext. A binary column type chosen from _tipoBanco is
 * passed to ConfigureErr. Oracle table and column names are uppercased after both mappings are
 * applied, and SQL Server gets BlankTriggerAddingConvention.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.ModelBuilderExtensions;

namespace Smart.Infrastructure.Persistence.Context
{
    public class SmartDbErrContext : DbContext
    {

        private readonly InfoBancoService _infoBancoService;

        public SmartDbErrContext(DbContextOptions<SmartDbErrContext> options, InfoBancoService infoBancoService) : base(options)
        {
            _infoBancoService = infoBancoService;
        }



        public virtual DbSet<Err> Errs { get; set; } = null!;
        public virtual DbSet<Cnt> Cnts { get; set; } = null!;
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Only ConfigureErr receives this type: "LONG RAW" when _tipoBanco is exactly
            // "ORACLE", otherwise "image".
            var tipoColunaLongBlob = "image";
            if ("ORACLE".Equals(_infoBancoService._tipoBanco)) { tipoColunaLongBlob = "LONG RAW"; }

            modelBuilder.ConfigureErr(tipoColunaLongBlob);
            modelBuilder.ConfigureCnt();


            // Placed after ConfigureErr and ConfigureCnt so that both entity types exist before
            // they are renamed.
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
            // Requires a non-null _tipoBanco, because Equals is called on it directly.
            if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                configurationBuilder.Conventions.Add(_ => new BlankTriggerAddingConvention());
        }
    }
}
