/*
 * Maps the keyless Pas entity onto table PAS and names five of its columns explicitly.
 * ConfigurePas applies the mapping by passing "image" to Configure, and Configure can also be
 * called directly with another value.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PasModelBuilderExtensions
{
    public static void ConfigurePas(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Pas>(entity =>
        {
            // Without a key, EF Core does not track Pas instances, so SaveChanges never inserts,
            // updates or deletes them.
            entity.HasNoKey();
            entity.Property(e => e.PasMatPadronizado).HasColumnName("PAS_MAT_PADRONIZADO");
            entity.Property(e => e.PasStatus).HasColumnName("PAS_STATUS");
            entity.Property(e => e.PasPac).HasColumnName("PAS_PAC");
            entity.Property(e => e.PasHsp).HasColumnName("PAS_HSP");
            entity.Property(e => e.PasNumOri).HasColumnName("PAS_NUM_ORI");

            entity.ToTable("PAS");
        });
    }
}
