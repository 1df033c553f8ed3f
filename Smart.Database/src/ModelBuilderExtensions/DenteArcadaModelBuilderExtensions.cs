/*
 * Maps the DenteArcada entity onto the dente_arcada table. It has a key column whose values the
 * application supplies and a non-Unicode name of at most 20 characters. Both ConfigureDenteArcada
 * overloads reach the same Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
namespace Smart.Database.ModelBuilderExtensions;
public static class DenteArcadaModelBuilderExtensions
{
    public static void ConfigureDenteArcada(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureDenteArcada(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.DenteArcada>(entity =>
        {
            entity.HasKey(e => e.ArcadaCod).HasName("pk_dente_arcada");

            entity.ToTable("dente_arcada");

            // The database never generates this key, so every new row needs ArcadaCod set before
            // saving.
            entity.Property(e => e.ArcadaCod)
                .ValueGeneratedNever()
                .HasColumnName("arcada_cod");
            entity.Property(e => e.ArcadaNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("arcada_nome");
        });
    }
}
