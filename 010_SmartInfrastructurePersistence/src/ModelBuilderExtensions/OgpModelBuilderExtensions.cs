using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
        modelBuilder.Entity<Smart.Domain.Entities.Ogp>(entity =>
        {
            // The primary key name "ogp_PK" breaks the "pk_" naming used elsewhere. Migrations
            // depend on this exact name.
            entity.HasKey(e => e.OgpId).HasName("ogp_PK");

            entity.ToTable("ogp");

            // Template ids must be supplied by the caller; the composite keys in the ogp_*
            // grouping tables reuse this id.
            entity.Property(e => e.OgpId)
                .ValueGeneratedNever()
                .HasColumnName("ogp_id");
            // The description is capped at 99 non-Unicode characters.
            entity.Property(e => e.OgpDescr)
                .HasMaxLength(99)
                .IsUnicode(false)
                .HasColumnName("ogp_descr");
            // Both image columns are fixed-length char(30), so stored values come back padded with
            // trailing spaces. Callers comparing them may need to trim.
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
            // The status is one fixed-length character.
            entity.Property(e => e.OgpStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_status");
        });

    }
}
