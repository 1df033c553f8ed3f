/*
 * Maps Fpa onto table FPA as a keyless entity with one named column. ConfigureFpa calls Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class FpaModelBuilderExtensions
{
    public static void ConfigureFpa(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Fpa>(entity =>
        {
            entity.HasNoKey();
            // Renaming FpaCod in the entity only needs this lambda to change. The column string
            // stays bound to FPA_COD.
            entity.Property(e => e.FpaCod).HasColumnName("FPA_COD");

            entity.ToTable("FPA");
        });
    }
}
