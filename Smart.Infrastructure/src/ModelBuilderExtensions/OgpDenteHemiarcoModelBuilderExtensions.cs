/*
 * Maps OgpDenteHemiarco onto ogp_dente_hemiarco. Each row pairs an OgpId with a hemiarco code, and
 * that code is also a foreign key. Both ConfigureOgpDenteHemiarco overloads route to Configure,
 * and the parameterless one uses "image" for tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OgpDenteHemiarcoModelBuilderExtensions
{
    public static void ConfigureOgpDenteHemiarco(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureOgpDenteHemiarco(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Smart.Domain.Entities.OgpDenteHemiarco>(entity =>
        {
            // Key is (OgpId, OgpHemiarcoCod); a pair may occur only once.
            entity.HasKey(e => new { e.OgpId, e.OgpHemiarcoCod }).HasName("pk_ogp_dente_hemiarco");
            // HemiarcoCod is a separate property from OgpHemiarcoCod; only the latter takes part
            // in the key and the relationship below.
            entity.Property(e => e.HemiarcoCod).HasColumnName("HEMIARCO_COD");

            entity.ToTable("ogp_dente_hemiarco");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpHemiarcoCod).HasColumnName("ogp_hemiarco_cod");

            // The foreign key is part of the primary key, so the hemiarco code must already exist
            // when the row is saved.
            entity.HasOne(d => d.OgpHemiarcoCodNavigation).WithMany(p => p.OgpDenteHemiarcos)
                .HasForeignKey(d => d.OgpHemiarcoCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ogp_dente_hemiarco");
        });
    }
}
