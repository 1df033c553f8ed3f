/*
 * Maps Exgrm onto table EXGRM as a keyless entity and binds three properties to EXGRM_-prefixed
 * columns. ConfigureExgrm calls Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExgrmModelBuilderExtensions
{
    public static void ConfigureExgrm(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Exgrm>(entity =>
        {
            // Keyless rows are materialised afresh on every query, so two identical rows come back
            // as two separate objects.
            entity.HasNoKey();
            entity.Property(e => e.ExgrmNome).HasColumnName("EXGRM_NOME");
            entity.Property(e => e.ExgrmStr).HasColumnName("EXGRM_STR");
            entity.Property(e => e.ExgrmCod).HasColumnName("EXGRM_COD");

            entity.ToTable("EXGRM");
        });
    }
}
