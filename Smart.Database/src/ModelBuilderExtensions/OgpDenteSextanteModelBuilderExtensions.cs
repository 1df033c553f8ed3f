/*
 * Maps OgpDenteSextante onto ogp_dente_sextante for Entity Framework Core, keyed by OgpId and
 * OgpDenteSextanteCod together. OgpDenteSextanteCod is also the foreign key of the single
 * relationship configured here, and the overloads only forward to Configure.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

public static class OgpDenteSextanteModelBuilderExtensions
{
    public static void ConfigureOgpDenteSextante(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureOgpDenteSextante(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OgpDenteSextante>(entity =>
        {
            entity.HasKey(e => new { e.OgpId, e.OgpDenteSextanteCod }).HasName("pk_ogp_dente_sextante");

            entity.ToTable("ogp_dente_sextante");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpDenteSextanteCod).HasColumnName("ogp_dente_sextante_cod");

            // Each OgpDenteSextanteCod must match a principal row to satisfy
            // fk_ogp_dente_sextante. On the principal, the collection OgpDenteSextantes is the
            // inverse side.
            entity.HasOne(d => d.OgpDenteSextanteCodNavigation).WithMany(p => p.OgpDenteSextantes)
                .HasForeignKey(d => d.OgpDenteSextanteCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ogp_dente_sextante");
        });
    }
}
