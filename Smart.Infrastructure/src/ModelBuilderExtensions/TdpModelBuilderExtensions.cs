/*
 * Maps the Tdp entity onto the lowercase tdp table for Entity Framework Core, with the key
 * constraint tdp_pk and the column names, lengths and encodings. Both ConfigureTdp overloads lead
 * to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
            entity.HasKey(e => e.TdpCod)
                .HasName("tdp_pk");

            entity.ToTable("tdp");

            // The key and tdp_cod_tiss are both fixed three-character non-Unicode columns. On SQL
            // Server, a code such as "1" is held as "1" followed by two spaces.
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

            // The one-character flags have no default set in this mapping, so an insert writes
            // whatever value the property holds, including null.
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
