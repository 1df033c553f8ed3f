/*
 * Same shape as the Ags mapping, but over table AXM: a keyless entity with the MAT_PADRONIZADO,
 * STATUS, PAC, HSP and PSC columns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AxmModelBuilderExtensions
{
    /// <summary>
    /// Entry point; it passes "image" to Configure as tipoBinario.
    /// </summary>
    public static void ConfigureAxm(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Axm>(entity =>
        {
            // Keyless, so EF can query these rows but cannot track or save them.
            entity.HasNoKey();
            entity.Property(e => e.AxmMatPadronizado).HasColumnName("AXM_MAT_PADRONIZADO");
            entity.Property(e => e.AxmStatus).HasColumnName("AXM_STATUS");
            entity.Property(e => e.AxmPac).HasColumnName("AXM_PAC");
            entity.Property(e => e.AxmHsp).HasColumnName("AXM_HSP");
            entity.Property(e => e.AxmPsc).HasColumnName("AXM_PSC");

            entity.ToTable("AXM");
        });
    }
}
