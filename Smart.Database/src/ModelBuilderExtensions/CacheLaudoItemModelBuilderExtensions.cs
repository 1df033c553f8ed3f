/*
 * Maps CacheLaudoItem onto cache_laudo_itens for Entity Framework Core. Rows are keyed by series,
 * number and an item field, with the key constraint named exactly as given; two columns are
 * datetime and one is text. ConfigureCacheLaudoItem forwards to Configure, passing "image" when
 * called without an argument.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CacheLaudoItemModelBuilderExtensions {

    public static void ConfigureCacheLaudoItem (this ModelBuilder modelBuilder) {
        Configure (modelBuilder, "image");
    }

    public static void ConfigureCacheLaudoItem (this ModelBuilder modelBuilder, string tipoBinario) {
        Configure (modelBuilder, tipoBinario);
    }

    public static void Configure (this ModelBuilder modelBuilder, string tipoBinario) {

        modelBuilder.Entity<CacheLaudoItem> (entity => {
            // CacheLaudoSerie and CacheLaudoNumero repeat the names of cache_laudo's key, but no
            // relationship between the two tables is declared here. The third key part tells apart
            // several rows that share one series and number.
            entity.HasKey (e => new
            {
                e.CacheLaudoSerie,
                e.CacheLaudoNumero,
                e.CacheLaudoItensRclSmm
            }).HasName ("PK__cache_la__39371343E523A378");

            entity.ToTable ("cache_laudo_itens");

            // These three key columns take their SQL types from the CLR property types by
            // convention.
            entity.Property (e => e.CacheLaudoSerie).HasColumnName ("cache_laudo_serie");
            entity.Property (e => e.CacheLaudoNumero).HasColumnName ("cache_laudo_numero");
            entity.Property (e => e.CacheLaudoItensRclSmm).HasColumnName ("cache_laudo_itens_rcl_smm");
            entity.Property (e => e.CacheLaudoItensDthr)
                .HasColumnType ("datetime")
                .HasColumnName ("cache_laudo_itens_dthr");
            entity.Property (e => e.CacheLaudoItensRclCod)
                .HasMaxLength (8)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("cache_laudo_itens_rcl_cod");
            entity.Property (e => e.CacheLaudoItensRclDthr)
                .HasColumnType ("datetime")
                .HasColumnName ("cache_laudo_itens_rcl_dthr");
            entity.Property (e => e.CacheLaudoItensRclPac).HasColumnName ("cache_laudo_itens_rcl_pac");
            entity.Property (e => e.CacheLaudoItensRclTpcod)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("cache_laudo_itens_rcl_tpcod");
            // The explicit text column type sets no length limit on the item text.
            entity.Property (e => e.CacheLaudoItensTexto)
                .HasColumnType ("text")
                .HasColumnName ("cache_laudo_itens_texto");
        });
    }
}
