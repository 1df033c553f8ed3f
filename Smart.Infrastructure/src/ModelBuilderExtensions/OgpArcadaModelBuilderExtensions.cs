/*
 * Maps OgpArcada, a row linking an Ogp identifier to an arcada code, onto ogp_arcada with a
 * two-part key and a foreign key on the code. Both ConfigureOgpArcada overloads end in Configure,
 * with "image" as the default tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
        modelBuilder.Entity<Smart.Domain.Entities.OgpArcada>(entity =>
        {
            // Composite key: the same OgpArcadaCod can appear under many OgpId values but only
            // once per OgpId, so (1, 2) twice is a duplicate while (1, 2) and (3, 2) are not.
            entity.HasKey(e => new { e.OgpId, e.OgpArcadaCod }).HasName("pk_ogp_arcada");
            entity.Property(e => e.ArcadaCod).HasColumnName("ARCADA_COD");

            entity.ToTable("ogp_arcada");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpArcadaCod).HasColumnName("ogp_arcada_cod");

            // The foreign key reuses the key column OgpArcadaCod, so the referenced code must
            // exist before the link is saved.
            entity.HasOne(d => d.OgpArcadaCodNavigation).WithMany(p => p.OgpArcada)
                .HasForeignKey(d => d.OgpArcadaCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ogp_arcada");
        });
    }
}
