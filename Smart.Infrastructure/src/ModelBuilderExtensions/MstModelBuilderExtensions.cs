/*
 * Maps Mst onto table MST as a keyless entity with two columns. ConfigureMst forwards to
 * Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MstModelBuilderExtensions
{
    public static void ConfigureMst(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Mst>(entity =>
        {
            entity.HasNoKey();

            // Here ToTable comes before the property bindings. The fluent builder applies each
            // call independently, so the order has no effect on the model.
            entity.ToTable("MST");
            entity.Property(e => e.MstCod).HasColumnName("MST_COD");
            // DESC_MST puts the table name last, unlike MST_COD, so it must be written as shown.
            entity.Property(e => e.DescMst).HasColumnName("DESC_MST");
        });
    }
}
