/*
 * Maps the DenteTipo entity onto the dente_tipo table, with an application-supplied key and a
 * non-Unicode name of up to 20 characters. Both ConfigureDenteTipo overloads reach one Configure,
 * and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
namespace Smart.Database.ModelBuilderExtensions;
public static class DenteTipoModelBuilderExtensions
{
    public static void ConfigureDenteTipo(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureDenteTipo(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.DenteTipo>(entity =>
        {
            entity.HasKey(e => e.DenteTipoCod).HasName("pk_dente_tipo");

            entity.ToTable("dente_tipo");

            // The database never generates this key, so every new row needs DenteTipoCod set
            // before saving.
            entity.Property(e => e.DenteTipoCod)
                .ValueGeneratedNever()
                .HasColumnName("dente_tipo_cod");
            entity.Property(e => e.DenteTipoNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("dente_tipo_nome");
        });
    }
}
