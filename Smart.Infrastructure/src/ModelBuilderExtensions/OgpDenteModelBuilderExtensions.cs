/*
 * Maps OgpDente onto ogp_dente with a composite key of OgpId and OgpDenteCod and explicit column
 * names. No relationships are configured here. Both ConfigureOgpDente overloads call Configure,
 * and the parameterless one supplies "image".
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OgpDenteModelBuilderExtensions
{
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
        modelBuilder.Entity<Smart.Domain.Entities.OgpDente>(entity =>
        {
            // The pair (OgpId, OgpDenteCod) must be unique; the same tooth code may repeat across
            // different OgpId values.
            entity.HasKey(e => new { e.OgpId, e.OgpDenteCod }).HasName("pk_ogp_dente");

            entity.ToTable("ogp_dente");

            entity.Property(e => e.OgpId).HasColumnName("ogp_id");
            entity.Property(e => e.OgpDenteCod).HasColumnName("ogp_dente_cod");
        });
    }
}
