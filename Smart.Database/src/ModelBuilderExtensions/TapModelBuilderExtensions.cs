using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões de configuração da entidade Tap para o Entity Framework.
/// Centraliza as configurações de mapeamento, chaves primárias e restrições.
/// </summary>
public static class TapModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade Tap com padrões para tipos de binário 'image'.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    public static void ConfigureTap(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade Tap com tipo de binário customizado.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários (VARBINARY, IMAGE, etc).</param>
    public static void ConfigureTap(this ModelBuilder modelBuilder, String tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Aplica todas as configurações da entidade Tap ao modelo.
    /// Define chave primária, tabela e mapeamento de colunas.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários.</param>
    public static void Configure(this ModelBuilder modelBuilder, String tipoBinario)
    {
        modelBuilder.Entity<Tap>(entity =>
        {
            // The five-character code alone is the key for appointment types.
            entity.HasKey(e => e.TapCod).HasName("tap_pk");

            entity.ToTable("TAP");

            // char(5): codes shorter than five characters are space-padded, which affects equality
            // checks against values built in code.
            entity.Property(e => e.TapCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TAP_COD");
            // Variable length, up to 50 characters and not padded, unlike the code column.
            entity.Property(e => e.TapAbrev)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("TAP_ABREV");
            entity.Property(e => e.TapAcao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tap_acao");
            // char(8), padded. Size must stay in step with whatever code this column is matched
            // against.
            entity.Property(e => e.TapAdpCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tap_adp_cod");
            entity.Property(e => e.TapAdpTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tap_adp_tipo");
            // No size or type is configured, so storage follows the CLR type of TapCor.
            entity.Property(e => e.TapCor).HasColumnName("TAP_COR");
            entity.Property(e => e.TapDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TAP_DEL_LOGICA");
            entity.Property(e => e.TapDescr)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("TAP_DESCR");
            // Mapped by convention from the CLR type. The unit is whatever the column holds;
            // nothing here converts it.
            entity.Property(e => e.TapDuracaoPrevistaH).HasColumnName("TAP_DURACAO_PREVISTA_H");
            entity.Property(e => e.TapIcon)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TAP_ICON");
            // The minimum and maximum ages are separate columns. Nothing in this mapping checks
            // that the minimum does not exceed the maximum.
            entity.Property(e => e.TapIdadeMax).HasColumnName("tap_idade_max");
            entity.Property(e => e.TapIdadeMin).HasColumnName("tap_idade_min");
            // Single-character flag with no default. An insert leaves it null unless the caller
            // sets it and the property is nullable.
            entity.Property(e => e.TapIndDefinitivo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TAP_IND_DEFINITIVO");
            entity.Property(e => e.TapIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tap_ind_verao");
            entity.Property(e => e.TapIntervalo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tap_intervalo");
            // Plain numeric ordering value by convention. Duplicates are not prevented by this
            // mapping, since no index or key covers it.
            entity.Property(e => e.TapOrdem).HasColumnName("TAP_ORDEM");
            entity.Property(e => e.TapPeriodo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tap_periodo");
            // One character, not Unicode, so any code stored here must fit a single non-Unicode
            // character.
            entity.Property(e => e.TapSexo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tap_sexo");
            entity.Property(e => e.TapTemPat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tap_tem_pat");
            entity.Property(e => e.TapTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TAP_TIPO");
            // Up to 20 characters, kept as text with no conversion to a time-zone type.
            entity.Property(e => e.TapUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("tap_utc");
        });
    }
}
