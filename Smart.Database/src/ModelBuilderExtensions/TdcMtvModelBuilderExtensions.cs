/*
 * Maps the TdcMtv entity to the TDC_MTV table for EF Core. Both ConfigureTdcMtv overloads forward
 * to Configure, which names the key constraint and sets each column's name, width and non-Unicode
 * type.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class TdcMtvModelBuilderExtensions
{
    public static void ConfigureTdcMtv(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureTdcMtv(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<TdcMtv>(entity =>
        {
            entity.HasKey(e => e.TdcMtvCod).HasName("TDC_MTV_PK");

            entity.ToTable("TDC_MTV");

            // ValueGeneratedNever tells EF that the database does not generate this key. Callers
            // must assign TdcMtvCod before inserting, because an unset key is sent as its default
            // value.
            entity.Property(e => e.TdcMtvCod)
                .ValueGeneratedNever()
                .HasColumnName("TDC_MTV_COD");
            // This column has the same shape as TDC_COD in the TDC mapping: char(10) and
            // non-Unicode. Shorter codes are stored padded with trailing spaces.
            entity.Property(e => e.TdcCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TDC_COD");
            entity.Property(e => e.TdcMtvDelLogica).HasColumnName("TDC_MTV_DEL_LOGICA");
            entity.Property(e => e.TdcMtvDsc)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("TDC_MTV_DSC");
            // The three 12-character columns are variable length rather than fixed, so their
            // values are stored without padding.
            entity.Property(e => e.TdcMtvCodExt)
                .HasMaxLength(12)
                .IsUnicode(false)
                .HasColumnName("TDC_MTV_COD_EXT");
            entity.Property(e => e.TdcMtvPago)
                .HasMaxLength(12)
                .IsUnicode(false)
                .HasColumnName("TDC_MTV_PAGO");
            entity.Property(e => e.TdcMtvEmp)
                .HasMaxLength(12)
                .IsUnicode(false)
                .HasColumnName("TDC_MTV_EMP");
        });
    }
}
