/*
 * Maps the Eti entity onto the lowercase-named eti table, keyed by the three-character eti_cod
 * under constraint pk_eti. Unlike the other mapping classes here, there is only ConfigureEti, with
 * no tipoBinario parameter.
 */
using Microsoft.EntityFrameworkCore;

using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class EtiModelBuilderExtensions
{
    public static void ConfigureEti(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Eti>(entity =>
        {
            entity.HasKey(e => e.EtiCod).HasName("pk_eti");

            entity.ToTable("eti");

            entity.Property(e => e.EtiCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("eti_cod");

            entity.Property(e => e.EtiCodAmostra)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("eti_cod_amostra");

            entity.Property(e => e.EtiContador)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("eti_contador");

            // EtiQtdDgt gets only a column name, so its store type follows the CLR property type.
            entity.Property(e => e.EtiQtdDgt)
                .HasColumnName("eti_qtd_dgt");

            // EtiContadorPrefixo and EtiContadorSufixo are variable-length and hold up to ten
            // characters without padding, unlike the fixed-length EtiContador.
            entity.Property(e => e.EtiContadorPrefixo)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("eti_contador_prefixo");

            entity.Property(e => e.EtiContadorSufixo)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("eti_contador_sufixo");
        });
    }
}
