/*
 * Maps the DenteGrupo entity onto the dente_grupo table, with an application-supplied key and a
 * non-Unicode name of up to 20 characters. Both ConfigureDenteGrupo overloads reach one Configure,
 * and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
namespace Smart.Database.ModelBuilderExtensions;
public static class DenteGrupoModelBuilderExtensions
{
    public static void ConfigureDenteGrupo(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureDenteGrupo(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.DenteGrupo>(entity =>
        {
            entity.HasKey(e => e.DenteGrupoCod).HasName("pk_dente_grupo_cod");

            entity.ToTable("dente_grupo");

            // Dente rows point at this key through DenteGrupoCod under the fk_dente_dente_grupo
            // constraint, so a new value must exist here first.
            entity.Property(e => e.DenteGrupoCod)
                .ValueGeneratedNever()
                .HasColumnName("dente_grupo_cod");
            entity.Property(e => e.DenteGrupoNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("dente_grupo_nome");
        });
    }
}
