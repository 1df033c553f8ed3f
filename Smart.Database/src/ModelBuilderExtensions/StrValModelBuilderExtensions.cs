using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões de configuração da entidade StrVal para o Entity Framework.
/// Centraliza as configurações de mapeamento de chaves primárias e restrições.
/// </summary>
public static class StrValModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade StrVal com padrões para tipos de binário 'image'.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    public static void ConfigureStrVal(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade StrVal com tipo de binário customizado.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários (VARBINARY, IMAGE, etc).</param>
    public static void ConfigureStrVal(this ModelBuilder modelBuilder, String tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Aplica todas as configurações da entidade StrVal ao modelo.
    /// Define chave primária, tabela e mapeamento de colunas.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários.</param>
    public static void Configure(this ModelBuilder modelBuilder, String tipoBinario)
    {
        // One row per sector. StrCod is the whole key, so adding a second validity row for the
        // same sector collides with the existing one.
        modelBuilder.Entity<StrVal>(entity =>
        {
            entity.HasKey(e => e.StrCod).HasName("PK_STR_VAL");

            entity.ToTable("str_val");

            // Same char(3) shape as the sector code used in the other sector tables. Changing its
            // length here alone would break joins and comparisons on padded values.
            entity.Property(e => e.StrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("str_cod");
            // No type or size is set, so the column type comes from the CLR type of NumDiasVal by
            // convention.
            entity.Property(e => e.NumDiasVal).HasColumnName("num_dias_val");
        });
    }
}
