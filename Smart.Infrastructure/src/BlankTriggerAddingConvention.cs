/*
 * Walks every entity type as the EF Core model is finalized and declares a trigger named
 * "<table>_Trigger" for each table the type maps to, including split-off fragment tables, unless
 * one of the type's own declared triggers already targets that table. Only a name goes into the
 * metadata; no trigger body is defined here.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;


namespace Smart.Infrastructure.Persistence
{
    public class BlankTriggerAddingConvention : IModelFinalizingConvention
    {
        public virtual void ProcessModelFinalizing(
            IConventionModelBuilder modelBuilder,
            IConventionContext<IConventionModelBuilder> context)
        {
            foreach (var entityType in modelBuilder.Metadata.GetEntityTypes())
            {
                var table = StoreObjectIdentifier.Create(entityType, StoreObjectType.Table);
                if (table != null
                    && entityType.GetDeclaredTriggers().All(t => t.GetDatabaseName(table.Value) == null))
                {
                    // Derived types whose mapping strategy reads "TPH" are skipped; a root type
                    // mapped to table Orders, for example, gets Orders_Trigger.
                    if (entityType.BaseType == null
                        || entityType.GetMappingStrategy() != "TPH")
                    {
                        entityType.Builder.HasTrigger(table.Value.Name + "_Trigger");
                    }
                }

                foreach (var fragment in entityType.GetMappingFragments(StoreObjectType.Table))
                {
                    if (entityType.GetDeclaredTriggers().All(t => t.GetDatabaseName(fragment.StoreObject) == null))
                    {
                        entityType.Builder.HasTrigger(fragment.StoreObject.Name + "_Trigger");
                    }
                }
            }
        }
    }
}
