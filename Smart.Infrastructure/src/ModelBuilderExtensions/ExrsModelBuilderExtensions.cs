/*
 * Maps Exrs onto table EXRS as a keyless entity and binds two properties to EXRS_ columns.
 * ConfigureExrs calls Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExrsModelBuilderExtensions
{
    public static void ConfigureExrs(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Exrs>(entity =>
        {
            // If HasNoKey is removed, EF Core looks for a key by convention, and building the
            // model throws if it finds none.
            entity.HasNoKey();
            entity.Property(e => e.ExrsItem).HasColumnName("EXRS_ITEM");
            entity.Property(e => e.ExrsItemTip).HasColumnName("EXRS_ITEM_TIP");

            entity.ToTable("EXRS");
        });
    }
}
