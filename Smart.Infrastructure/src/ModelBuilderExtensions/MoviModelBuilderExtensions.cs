/*
 * Maps Movi onto table MOVI as a keyless entity with three MOVI_-prefixed columns. ConfigureMovi
 * calls Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MoviModelBuilderExtensions
{
    public static void ConfigureMovi(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Movi>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.MoviCod).HasColumnName("MOVI_COD");
            entity.Property(e => e.MoviNom).HasColumnName("MOVI_NOM");
            // MOVI_NOM and MOVI_NOM_GEN are separate columns. MoviNom does not also read
            // MOVI_NOM_GEN.
            entity.Property(e => e.MoviNomGen).HasColumnName("MOVI_NOM_GEN");

            entity.ToTable("MOVI");
        });
    }
}
