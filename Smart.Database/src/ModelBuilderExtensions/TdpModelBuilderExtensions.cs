/*
 * Maps the Tdp entity to the lowercase tdp table for EF Core. Both ConfigureTdp overloads forward
 * to Configure, which names the key tdp_pk and sets each column's name, width and non-Unicode
 * type.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class TdpModelBuilderExtensions
{
    public static void ConfigureTdp(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureTdp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Tdp>(entity =>
        {
            entity.HasKey(e => e.TdpCod).HasName("tdp_pk");

            entity.ToTable("tdp");

            // The key is a three-character fixed-length code. A shorter value such as "AB" is
            // stored as "AB " and is read back with that trailing space.
            entity.Property(e => e.TdpCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tdp_cod");
            entity.Property(e => e.TdpCodTiss)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tdp_cod_tiss");
            // No default is configured for these one-character flags, so EF inserts whatever the
            // property holds. This also applies to tdp_trm_lgpd.
            entity.Property(e => e.TdpDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tdp_del_logica");
            entity.Property(e => e.TdpDescr)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("tdp_descr");
            entity.Property(e => e.TdpTrmLgpd)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("tdp_trm_lgpd");
        });
    }
}
