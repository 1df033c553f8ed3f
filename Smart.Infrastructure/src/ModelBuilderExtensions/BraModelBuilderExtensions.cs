/*
 * Maps the Bra entity onto the bra table for Entity Framework Core, keyed by BraBulMed and
 * BraTraId. Both ConfigureBra overloads reach Configure, and the parameterless one passes "image"
 * as tipoBinario. Configure sets everything in one Entity<Bra> call.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BraModelBuilderExtensions
{
    public static void ConfigureBra(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureBra(this ModelBuilder modelBuilder, string tipoBinario) =>
        Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Bra>(entity =>
        {
            // Fill factor 80 makes SQL Server leave about a fifth of each key index page empty
            // when the index is built or rebuilt, which leaves room for later inserts.
            entity.HasKey(e => new { e.BraBulMed, e.BraTraId })
                .HasName("bra_pk")
                .HasFillFactor(80);

            entity.ToTable("bra");

            entity.Property(e => e.BraBulMed)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("bra_bul_med");

            entity.Property(e => e.BraTraId)
                .HasColumnName("bra_tra_id");

            entity.Property(e => e.BraObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("bra_obs");
        });
    }
}
