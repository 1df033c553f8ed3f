/*
 * Maps OgpDenteHemiarco onto ogp_dente_hemiarco for Entity Framework Core, keyed by the pair OgpId
 * and OgpHemiarcoCod. OgpHemiarcoCod is also the foreign key of the one relationship configured
 * here, and the overloads only forward to Configure.
 */
namespace Smart.Database.ModelBuilderExtensions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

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
        modelBuilder.Entity<OgpDenteHemiarco>(entity =>
        {
            entity.HasKey(e => new { e.OgpId, e.OgpHemiarcoCod })
                .HasName("pk_ogp_dente_hemiarco");

            entity.ToTable("ogp_dente_hemiarco");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpHemiarcoCod).HasColumnName("ogp_hemiarco_cod");

            // ClientSetNull leaves the database constraint without a cascading action. EF nulls
            // the key only on tracked dependents, so rows that were not loaded make the delete of
            // the principal fail at the database.
            entity.HasOne(d => d.OgpHemiarcoCodNavigation).WithMany(p => p.OgpDenteHemiarcos)
                .HasForeignKey(d => d.OgpHemiarcoCod)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("fk_ogp_dente_hemiarco");
        });
    }
}
