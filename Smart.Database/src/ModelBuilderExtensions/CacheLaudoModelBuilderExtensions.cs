/*
 * Maps CacheLaudo onto cache_laudo for Entity Framework Core with a two-part key named
 * pk_cache_laudo, a datetime column and a text column; both ConfigureCacheLaudo overloads forward
 * to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class CacheLaudoModelBuilderExtensions {

    public static void ConfigureCacheLaudo (this ModelBuilder modelBuilder) {
        Configure (modelBuilder, "image");
    }

    public static void ConfigureCacheLaudo (this ModelBuilder modelBuilder, string tipoBinario) {
        Configure (modelBuilder, tipoBinario);
    }

    public static void Configure (this ModelBuilder modelBuilder, string tipoBinario) {

        modelBuilder.Entity<CacheLaudo> (entity => {
            // The key order is series, then number, matching the first two key parts of
            // cache_laudo_itens.
            entity.HasKey (e => new
            {
                e.CacheLaudoSerie,
                e.CacheLaudoNumero
            }).HasName ("pk_cache_laudo");

            entity.ToTable ("cache_laudo");

            entity.Property (e => e.CacheLaudoSerie).HasColumnName ("cache_laudo_serie");
            entity.Property (e => e.CacheLaudoNumero).HasColumnName ("cache_laudo_numero");
            // The column type is pinned to datetime rather than left to convention.
            entity.Property (e => e.CacheLaudoDthr)
                .HasColumnType ("datetime")
                .HasColumnName ("cache_laudo_dthr");
            entity.Property (e => e.CacheLaudoTexto)
                .HasColumnType ("text")
                .HasColumnName ("cache_laudo_texto");
        });
    }
}
