/*
 * Maps the Bvi entity onto the bvi table for Entity Framework Core: a five-character fixed key
 * constrained as bvi_pk, plus explicit names and sizes for the remaining columns. ConfigureBvi
 * without arguments forwards "image" to Configure; the other overload passes its argument through.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class BviModelBuilderExtensions {

    public static void ConfigureBvi (this ModelBuilder modelBuilder) {
        Configure (modelBuilder, "image");
    }

    public static void ConfigureBvi (this ModelBuilder modelBuilder, string tipoBinario) {
        Configure (modelBuilder, tipoBinario);
    }

    public static void Configure (this ModelBuilder modelBuilder, string tipoBinario) {

        modelBuilder.Entity<Bvi> (entity => {
            // Single-column key on BviCod, the five-character fixed column configured just below.
            entity.HasKey (e => e.BviCod).HasName ("bvi_pk");

            entity.ToTable ("bvi");

            entity.Property (e => e.BviCod)
                .HasMaxLength (5)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bvi_cod");
            entity.Property (e => e.BviAbrev)
                .HasMaxLength (20)
                .IsUnicode (false)
                .HasColumnName ("bvi_abrev");
            // A two-character fixed-length, non-Unicode column.
            entity.Property (e => e.BviCodTiss)
                .HasMaxLength (2)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bvi_cod_tiss");
            entity.Property (e => e.BviIndTermino)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bvi_ind_termino");
            entity.Property (e => e.BviNome)
                .HasMaxLength (20)
                .IsUnicode (false)
                .HasColumnName ("bvi_nome");
            // Same decimal(6, 0) shape as the other Ordem columns in these mappings: integers up
            // to 999999.
            entity.Property (e => e.BviOrdem)
                .HasColumnType ("decimal(6, 0)")
                .HasColumnName ("bvi_ordem");
            entity.Property (e => e.BviStatus)
                .HasMaxLength (1)
                .IsUnicode (false)
                .IsFixedLength ()
                .HasColumnName ("bvi_status");
        });
    }
}
