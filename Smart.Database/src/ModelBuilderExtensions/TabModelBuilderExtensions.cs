using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões de configuração da entidade Tab para o Entity Framework.
/// Centraliza as configurações de mapeamento, chaves primárias e restrições em um único lugar.
/// </summary>
public static class TabModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade Tab com padrões para tipos de binário 'image'.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    public static void ConfigureTab(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade Tab com tipo de binário customizado.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários (VARBINARY, IMAGE, etc).</param>
    public static void ConfigureTab(this ModelBuilder modelBuilder, String tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Aplica todas as configurações da entidade Tab ao modelo.
    /// Define chave primária, tabela, colunas e restrições.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários.</param>
    public static void Configure(this ModelBuilder modelBuilder, String tipoBinario)
    {
        modelBuilder.Entity<Tab>(entity =>
        {
            // The single three-character code identifies a price table. Nothing here links
            // TabGccCod or TabTmeCod to other tables.
            entity.HasKey(e => e.TabCod).HasName("pk_tab");

            entity.ToTable("tab");

            // char(3), padded with spaces like the other three-character codes in this model.
            entity.Property(e => e.TabCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_cod");
            entity.Property(e => e.TabDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_del_logica");
            entity.Property(e => e.TabGccCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_gcc_cod");
            // "N" is written when the property is left at its CLR default on insert. The other
            // one-character flags have no default and may stay null if nullable.
            entity.Property(e => e.TabIndBase)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("tab_ind_base");
            entity.Property(e => e.TabIndPadraoPreco)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_ind_padrao_preco");
            entity.Property(e => e.TabIndRefCompras)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_ind_ref_compras");
            // decimal(3, 2) holds at most 9.99, with two places after the point. A markup of 10 or
            // more fails on save, and extra decimals are rounded by the provider.
            entity.Property(e => e.TabMarkUpMatEsp)
                .HasColumnType("decimal(3, 2)")
                .HasColumnName("tab_mark_up_mat_esp");
            // Same range as the special-material markup: -9.99 to 9.99.
            entity.Property(e => e.TabMarkUpMatGer)
                .HasColumnType("decimal(3, 2)")
                .HasColumnName("tab_mark_up_mat_ger");
            entity.Property(e => e.TabMedOcup)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_med_ocup");
            // char(15): names are padded to 15 characters on read, and longer names fail on save.
            entity.Property(e => e.TabNome)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_nome");
            entity.Property(e => e.TabObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("tab_obs");
            // Fixed at 15 like TabNome, so stored values carry trailing spaces when shorter.
            entity.Property(e => e.TabPadrao)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_padrao");
            entity.Property(e => e.TabSvmm)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tab_svmm");
            // Type comes from the CLR property by convention, since no size or column type is
            // given.
            entity.Property(e => e.TabTmeCod).HasColumnName("tab_tme_cod");
        });
    }
}
