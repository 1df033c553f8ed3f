/*
 * During model finalization, adds a trigger named "<table>_Trigger" to entity types mapped to a
 * table, and to each extra table from a mapping fragment, when no declared trigger already maps to
 * that table. An existing trigger on a table stops a second one from being added.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore;

namespace Smart.Database;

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
                // Types derived under table-per-hierarchy share their root's table, so only root
                // types and non-TPH derived types add a trigger here, which keeps one table from
                // getting two.
                if (entityType.BaseType == null
                    || entityType.GetMappingStrategy() != RelationalAnnotationNames.TphMappingStrategy)
                {
                    entityType.Builder.HasTrigger(table.Value.Name + "_Trigger");
                }
            }

            // Entity splitting maps parts of a type to extra tables, and each one is checked on
            // its own: a fragment mapped to Orders gets Orders_Trigger unless a declared trigger
            // already targets Orders.
            foreach (var fragment in entityType.GetMappingFragments(StoreObjectType.Table))
            {
                if (entityType.GetDeclaredTriggers()
                    .All(t => t.GetDatabaseName(fragment.StoreObject) == null))
                {
                    entityType.Builder.HasTrigger(fragment.StoreObject.Name + "_Trigger");
                }
            }
        }
    }
}
