/*
 * Maps OgpSmk onto ogp_smk for Entity Framework Core under a three-part key of OgpId, a
 * one-character type and an eight-character code, plus a one-character status. The overloads
 * forward to Configure.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

public static class OgpSmkModelBuilderExtensions
{
    public static void ConfigureOgpSmk(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOgpSmk(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OgpSmk>(entity =>
        {
            // One OgpId may repeat under different type and code pairs, but each full combination
            // appears at most once.
            entity.HasKey(e => new { e.OgpId, e.OgpSmkTipo, e.OgpSmkCod }).HasName("pk_ogp_smk");

            entity.ToTable("ogp_smk");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_smk_tipo");
            entity.Property(e => e.OgpSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ogp_smk_cod");
            // When OgpSmkStatus is null at insert, EF leaves the column out and the database
            // stores "S".
            entity.Property(e => e.OgpSmkStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("S")
                .IsFixedLength()
                .HasColumnName("ogp_smk_status");
        });
    }
}
