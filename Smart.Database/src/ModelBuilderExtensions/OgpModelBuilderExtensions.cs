/*
 * Maps the Ogp entity onto the ogp table for Entity Framework Core. It has a caller-assigned
 * OgpId, a description of up to 99 non-Unicode characters, two fixed 30-character image fields and
 * a one-character status. The overloads forward to Configure.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

public static class OgpModelBuilderExtensions
{
    public static void ConfigureOgp(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOgp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ogp>(entity =>
        {
            entity.HasKey(e => e.OgpId).HasName("ogp_PK");

            entity.ToTable("ogp");

            // EF does not expect the database to create OgpId, so each new Ogp needs its id set
            // before saving.
            entity.Property(e => e.OgpId)
                .ValueGeneratedNever()
                .HasColumnName("ogp_id");
            entity.Property(e => e.OgpDescr)
                .HasMaxLength(99)
                .IsUnicode(false)
                .HasColumnName("ogp_descr");
            // Fixed length means stored values are padded: a 12-character file name comes back
            // from a char(30) column with 18 trailing spaces.
            entity.Property(e => e.OgpImg)
                .HasMaxLength(30)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_img");
            entity.Property(e => e.OgpLocalImg)
                .HasMaxLength(30)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_local_img");
            entity.Property(e => e.OgpStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_status");
        });
    }
}
