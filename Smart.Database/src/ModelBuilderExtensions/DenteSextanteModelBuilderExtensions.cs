/*
 * Maps the DenteSextante entity onto the dente_sextante table, with an application-supplied key
 * and a two-character fixed-length non-Unicode name. Both ConfigureDenteSextante overloads reach
 * one Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
namespace Smart.Database.ModelBuilderExtensions;
public static class DenteSextanteModelBuilderExtensions
{
    public static void ConfigureDenteSextante(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureDenteSextante(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.DenteSextante>(entity =>
        {
            entity.HasKey(e => e.DenteSextanteCod).HasName("pk_dente_sextante");

            entity.ToTable("dente_sextante");

            entity.Property(e => e.DenteSextanteCod)
                .ValueGeneratedNever()
                .HasColumnName("dente_sextante_cod");
            // As char(2) on SQL Server, a one-character name comes back padded with a trailing
            // space.
            entity.Property(e => e.DenteSextanteNome)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("dente_sextante_nome");
        });
    }
}
