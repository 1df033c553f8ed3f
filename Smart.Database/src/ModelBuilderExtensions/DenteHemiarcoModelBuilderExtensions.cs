/*
 * Maps the DenteHemiarco entity onto the dente_hemiarco table, with an application-supplied key
 * and a non-Unicode name of up to 20 characters. Both ConfigureDenteHemiarco overloads reach one
 * Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
namespace Smart.Database.ModelBuilderExtensions;
public static class DenteHemiarcoModelBuilderExtensions
{
    public static void ConfigureDenteHemiarco(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    public static void ConfigureDenteHemiarco(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Models.DenteHemiarco>(entity =>
        {
            entity.HasKey(e => e.HemiarcoCod).HasName("pk_dente_hemiarco");

            entity.ToTable("dente_hemiarco");

            // Keys are never generated by the database. The Dente mapping stores a hemiarco value
            // as a plain column with no relationship declared to this table.
            entity.Property(e => e.HemiarcoCod)
                .ValueGeneratedNever()
                .HasColumnName("hemiarco_cod");
            entity.Property(e => e.HemiarcoNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("hemiarco_nome");
        });
    }
}
