using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões de configuração da entidade StrParm para o Entity Framework.
/// Centraliza as configurações de mapeamento e chaves primárias.
/// </summary>
public static class StrParmModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade StrParm com padrões para tipos de binário 'image'.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    public static void ConfigureStrParm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade StrParm com tipo de binário customizado.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários (VARBINARY, IMAGE, etc).</param>
    public static void ConfigureStrParm(this ModelBuilder modelBuilder, String tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Aplica todas as configurações da entidade StrParm ao modelo.
    /// Define chave primária e mapeia campos da entidade.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários.</param>
    public static void Configure(this ModelBuilder modelBuilder, String tipoBinario)
    {
        // Composite key order is StrPStrCod then StrPId, so one sector code can hold many
        // parameter ids, and each id is unique only within its sector.
        modelBuilder.Entity<StrParm>(entity =>
        {
            // The constraint name only matters when the schema is generated from this model.
            // Renaming it changes the migration, not the rows.
            entity.HasKey(e => new { e.StrPStrCod, e.StrPId }).HasName("str_parm_pk");

            entity.ToTable("STR_PARM");

            // A fixed-length non-Unicode column of 3 is char(3), so a shorter code such as "AB" is
            // padded and reads back as "AB ". Compare codes with that padding in mind.
            entity.Property(e => e.StrPStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("str_p_str_cod");
            // Part of the key but variable length. Ids longer than 100 characters fail on save
            // instead of being padded or cut.
            entity.Property(e => e.StrPId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("str_p_id");
            entity.Property(e => e.StrPDescr)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("str_p_descr");
            // The value is stored as text up to 255 characters. Callers must convert numbers or
            // flags themselves when they read it.
            entity.Property(e => e.StrPValor)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("str_p_valor");
        });
    }
}
