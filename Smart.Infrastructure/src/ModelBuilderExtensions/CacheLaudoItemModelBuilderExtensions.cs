/*
 * Maps the CacheLaudoItem entity onto the cache_laudo_itens table for Entity Framework Core, keyed
 * by CacheLaudoSerie, CacheLaudoNumero and CacheLaudoItensRclSmm together.
 * ConfigureCacheLaudoItem() forwards "image" and the string overload forwards its argument to
 * Configure, which registers the mapping. The date-time columns are pinned to datetime and the
 * text column to text rather than left to conventions.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CacheLaudoItemModelBuilderExtensions
{
    public static void ConfigureCacheLaudoItem(this ModelBuilder modelBuilder){
        Configure(modelBuilder, "image");
    }
    public static void ConfigureCacheLaudoItem(this ModelBuilder modelBuilder, string tipoBinario){
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<CacheLaudoItem>(entity =>
        {
            // Setting the constraint name here makes migrations use this exact name instead of EF
            // Core's default, PK_cache_laudo_itens. The key's column order follows the anonymous
            // type's member order.
            entity.HasKey(e => new { e.CacheLaudoSerie, e.CacheLaudoNumero, e.CacheLaudoItensRclSmm }).HasName("PK__cache_la__39371343E523A378");

            entity.ToTable("cache_laudo_itens");

            entity.Property(e => e.CacheLaudoSerie).HasColumnName("cache_laudo_serie");
            entity.Property(e => e.CacheLaudoNumero).HasColumnName("cache_laudo_numero");
            entity.Property(e => e.CacheLaudoItensRclSmm).HasColumnName("cache_laudo_itens_rcl_smm");
            // datetime replaces the datetime2 default on SQL Server. It has about 3-millisecond
            // precision, so DateTime values are rounded to .000, .003 or .007 seconds when saved.
            entity.Property(e => e.CacheLaudoItensDthr)
                .HasColumnType("datetime")
                .HasColumnName("cache_laudo_itens_dthr");
            entity.Property(e => e.CacheLaudoItensRclCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cache_laudo_itens_rcl_cod");
            // Same datetime rounding as cache_laudo_itens_dthr, so comparing a saved value with
            // the original in-memory DateTime may not match exactly.
            entity.Property(e => e.CacheLaudoItensRclDthr)
                .HasColumnType("datetime")
                .HasColumnName("cache_laudo_itens_rcl_dthr");
            entity.Property(e => e.CacheLaudoItensRclPac).HasColumnName("cache_laudo_itens_rcl_pac");
            entity.Property(e => e.CacheLaudoItensRclTpcod)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cache_laudo_itens_rcl_tpcod");
            // The text column type is set explicitly, and no length or Unicode setting is given,
            // so the column type alone decides how this value is stored.
            entity.Property(e => e.CacheLaudoItensTexto)
                .HasColumnType("text")
                .HasColumnName("cache_laudo_itens_texto");
        });
    }
}
