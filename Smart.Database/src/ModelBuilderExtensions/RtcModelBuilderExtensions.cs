using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões para configurar Rtc no ModelBuilder.
/// </summary>
public static class RtcModelBuilderExtensions
{
    /// <summary>
    /// Configura o mapeamento de Rtc com tipo padrão (image).
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    public static void ConfigureRtc(this ModelBuilder modelBuilder)
    {
        // The no-argument overload passes "image" as the binary column type.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura o mapeamento de Rtc.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void ConfigureRtc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método que realmente aplica as configurações de mapeamento de Rtc.
    /// </summary>
    /// <param name="modelBuilder">Instância do ModelBuilder.</param>
    /// <param name="tipoBinario">Tipo para campos binários (ex: "image" para SQL Server, "bytea" para PostgreSQL).</param>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Entity RtcLan maps to table rtc_lan, even though this class and its methods are named
        // Rtc.
        modelBuilder.Entity<RtcLan>(entity =>
        {
            // The key constraint name matches the existing constraint, so migrations do not try to
            // rename it.
            entity.HasKey(e => e.RtcId).HasName("PK__rtc_lan__27DB668D35D05420");

            entity.ToTable("rtc_lan");

            // The application must supply rtc_id, because the database never generates it. A
            // duplicate id fails on insert.
            entity.Property(e => e.RtcId)
                .ValueGeneratedNever()
                .HasColumnName("rtc_id");
            // Property RctUnidade, spelled with "Rct", maps to column rct_unidade. It is fixed
            // char(3), so a two-character value reads back with a trailing space.
            entity.Property(e => e.RctUnidade)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rct_unidade");
            entity.Property(e => e.RtcArcada).HasColumnName("rtc_arcada");
            // Fixed char(1), unlike rtc_dentes and rtc_profissional, which are variable-length. An
            // empty value here is stored padded to one space.
            entity.Property(e => e.RtcAtivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rtc_ativo");
            entity.Property(e => e.RtcDentes)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_dentes");
            entity.Property(e => e.RtcHemiarco).HasColumnName("rtc_hemiarco");
            entity.Property(e => e.RtcIntervalo).HasColumnName("rtc_intervalo");
            entity.Property(e => e.RtcOgpId).HasColumnName("rtc_ogp_id");
            entity.Property(e => e.RtcProfissional)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("rtc_profissional");
            entity.Property(e => e.RtcQtdDia).HasColumnName("rtc_qtd_dia");
            entity.Property(e => e.RtcQtdLanc).HasColumnName("rtc_qtd_lanc");
            // Fixed char(8), the same width as the rtc_conju_smk and sex_smk_cod columns. Values
            // read back padded, so trim before matching across these tables.
            entity.Property(e => e.RtcSmk)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("rtc_smk");
            entity.Property(e => e.RtcSextante).HasColumnName("rtc_sextante");
            entity.Property(e => e.RtcTipo).HasColumnName("rtc_tipo");
            entity.Property(e => e.RtcLocal).HasColumnName("rtc_local");
        });
    }
}
