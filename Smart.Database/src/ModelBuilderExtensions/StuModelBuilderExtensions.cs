using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Extensões de configuração da entidade Stu para o Entity Framework.
/// Centraliza as configurações de mapeamento, chaves primárias e índices.
/// </summary>
public static class StuModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade Stu com padrões para tipos de binário 'image'.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    public static void ConfigureStu(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade Stu com tipo de binário customizado.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários (VARBINARY, IMAGE, etc).</param>
    public static void ConfigureStu(this ModelBuilder modelBuilder, String tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Aplica todas as configurações da entidade Stu ao modelo.
    /// Define chave primária composta, índice e mapeamento de colunas.
    /// </summary>
    /// <param name="modelBuilder">O construtor de modelo do Entity Framework.</param>
    /// <param name="tipoBinario">O tipo de dados para campos binários.</param>
    public static void Configure(this ModelBuilder modelBuilder, String tipoBinario)
    {
        modelBuilder.Entity<Stu>(entity =>
        {
            // A user can be linked to a sector only once, because the pair (sector, login) is the
            // key.
            entity.HasKey(e => new { e.StuStrCod, e.StuUsrLogin }).HasName("stu_pk");

            entity.ToTable("STU");

            // The index reverses the key order so lookups by login alone can use it. The key
            // itself already serves lookups by sector.
            entity.HasIndex(e => new { e.StuUsrLogin, e.StuStrCod }, "stu_usr_idx");

            entity.Property(e => e.StuStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("STU_STR_COD");
            // char(10): logins shorter than 10 characters come back right-padded with spaces. Trim
            // or pad before comparing with login values held elsewhere.
            entity.Property(e => e.StuUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("STU_USR_LOGIN");
            // With a default set, EF leaves this column out of the insert when the property holds
            // its CLR default, so the database stores "N". An explicit value is sent as given.
            entity.Property(e => e.StuDispensario)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("STU_DISPENSARIO");
        });
    }
}
