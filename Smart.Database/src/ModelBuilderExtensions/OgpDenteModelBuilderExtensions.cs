/*
 * Maps OgpDente onto ogp_dente for Entity Framework Core. The overloads forward to Configure,
 * which declares OgpId plus OgpDenteSu as the composite key and OgpDenteSu as the foreign key
 * behind the OgpDentes collection.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

public static class OgpDenteModelBuilderExtensions
{
    /// <summary>
    /// Supplies "image" as the binary type and otherwise behaves the same as the other overload.
    /// </summary>
    public static void ConfigureOgpDente(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOgpDente(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OgpDente>(entity =>
        {
            // Key column order follows the anonymous type: ogp_id first, then ogp_dente_su.
            entity.HasKey(e => new { e.OgpId, e.OgpDenteSu }).HasName("pk_ogp_dente");

            entity.ToTable("ogp_dente");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpDenteSu).HasColumnName("ogp_dente_su");

            entity.HasOne(d => d.OgpDenteSuNavigation).WithMany(p => p.OgpDentes)
                .HasForeignKey(d => d.OgpDenteSu)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ogp_dente");
        });
    }
}
