/*
 * Maps OgpArcada, a link table whose rows pair an OgpId with an OgpArcadaCod, onto ogp_arcada for
 * Entity Framework Core. The overloads forward to Configure, which registers the composite key and
 * the one relationship.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

public static class OgpArcadaModelBuilderExtensions
{
    public static void ConfigureOgpArcada(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOgpArcada(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OgpArcada>(entity =>
        {
            // Because the pair is the key, one OgpId may list many arcada codes, but each pair
            // only once.
            entity.HasKey(e => new { e.OgpId, e.OgpArcadaCod }).HasName("pk_ogp_arcada");

            entity.ToTable("ogp_arcada");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpArcadaCod).HasColumnName("ogp_arcada_cod");

            entity.HasOne(d => d.OgpArcadaCodNavigation).WithMany(p => p.OgpArcada)
                .HasForeignKey(d => d.OgpArcadaCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ogp_arcada");
        });
    }
}
