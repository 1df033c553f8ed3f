/*
 * Maps OgpDenteSextante onto ogp_dente_sextante. Rows are keyed by OgpId plus a sextante code that
 * also acts as a foreign key. Both ConfigureOgpDenteSextante overloads forward to Configure, and
 * the parameterless one passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
        modelBuilder.Entity<Smart.Domain.Entities.OgpDenteSextante>(entity =>
        {
            // Composite key: one row per (OgpId, OgpDenteSextanteCod) pair.
            entity.HasKey(e => new { e.OgpId, e.OgpDenteSextanteCod }).HasName("pk_ogp_dente_sextante");
            // SextanteCod is a distinct column from OgpDenteSextanteCod; the key and the foreign
            // key below use only OgpDenteSextanteCod.
            entity.Property(e => e.SextanteCod).HasColumnName("SEXTANTE_COD");

            entity.ToTable("ogp_dente_sextante");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpDenteSextanteCod).HasColumnName("ogp_dente_sextante_cod");

            // ClientSetNull leaves the constraint without a database delete action, so deleting a
            // referenced sextante while rows still point to it fails.
            entity.HasOne(d => d.OgpDenteSextanteCodNavigation).WithMany(p => p.OgpDenteSextantes)
                .HasForeignKey(d => d.OgpDenteSextanteCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ogp_dente_sextante");
        });
    }
}
