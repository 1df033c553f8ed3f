/*
 * Maps the Bpt entity onto the BPT table for Entity Framework Core, with a composite key over
 * BptBulMed and BptPatCod. Both ConfigureBpt overloads delegate to Configure, and the
 * parameterless one passes "image" as tipoBinario. Configure sets the key, table and columns in a
 * single Entity<Bpt> call.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BptModelBuilderExtensions
{
    public static void ConfigureBpt(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void ConfigureBpt(this ModelBuilder modelBuilder, string tipoBinario) =>
        Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Bpt>(entity =>
        {
            // Only the pair as a whole must be unique, so one BptBulMed may appear with many
            // BptPatCod values. The constraint name given here is the one that migrations create
            // or look for.
            entity.HasKey(e => new { e.BptBulMed, e.BptPatCod })
                .HasName("bul_pk");

            entity.ToTable("BPT");

            entity.Property(e => e.BptBulMed)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("BPT_BUL_MED");

            entity.Property(e => e.BptPatCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("BPT_PAT_COD");

            entity.Property(e => e.BptBunCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("bpt_bun_cod");

            entity.Property(e => e.BptDose)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("bpt_dose");

            // numeric(18, 2) keeps two decimal places and up to sixteen integer digits.
            entity.Property(e => e.BptValor)
                .HasColumnType("numeric(18, 2)")
                .HasColumnName("bpt_valor");
        });
    }
}
