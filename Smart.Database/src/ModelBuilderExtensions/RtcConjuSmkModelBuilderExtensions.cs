using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões para configurar RtcConjuSmk no ModelBuilder.
/// </summary>
public static class RtcConjuSmkModelBuilderExtensions
{
    /// <summary>
    /// Configura o mapeamento de RtcConjuSmk com tipo padrão (image).
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    public static void ConfigureRtcConjuSmk(this ModelBuilder modelBuilder)
    {
        // The no-argument overload passes "image" as the binary column type.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura o mapeamento de RtcConjuSmk.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void ConfigureRtcConjuSmk(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método que realmente aplica as configurações de mapeamento de RtcConjuSmk.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RtcConjuSmk>(entity =>
        {
            // The key constraint name is pinned to the existing database constraint, so migrations
            // do not try to rename it.
            entity.HasKey(e => e.RtcConjuSmkId).HasName("PK__rtc_conj__5B5BA569CCA7108A");

            entity.ToTable("rtc_conju_smk");

            // The id is assigned by the application, never by the database. Inserting a duplicate
            // id fails on the primary key.
            entity.Property(e => e.RtcConjuSmkId)
                .ValueGeneratedNever()
                .HasColumnName("rtc_conju_smk_id");
            // This is a plain column with no relationship configured, so EF Core does not enforce
            // that the parent row exists.
            entity.Property(e => e.RtcConjuId).HasColumnName("rtc_conju_id");
            // Property RtcConjuSmk1 maps to column rtc_conju_smk. This is fixed-length char(8), so
            // a shorter code comes back right-padded with spaces. Trim before comparing.
            entity.Property(e => e.RtcConjuSmk1)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rtc_conju_smk");
        });
    }
}
