/*
 * Maps the Tdc entity to the TDC table while EF Core builds the model for a DbContext. Both
 * ConfigureTdc overloads forward to Configure. Configure runs one Entity<Tdc> block, which sets
 * the named primary key, the column names, the string widths, the fixed-length non-Unicode string
 * types, the numeric precisions and the database defaults.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class TdcModelBuilderExtensions
{
    public static void ConfigureTdc(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureTdc(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Tdc>(entity =>
        {
            // The key is the single fixed-width code column. HasName only names the constraint, so
            // a migration creates the primary key as tdc_pk.
            entity.HasKey(e => e.TdcCod).HasName("tdc_pk");

            entity.ToTable("TDC");

            entity.Property(e => e.TdcCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TDC_COD");
            entity.Property(e => e.TdcAutorizacao).HasColumnName("TDC_AUTORIZACAO");
            // HasDefaultValue makes "N" a database default. If the string property is null on
            // insert, EF leaves the column out of the INSERT and the database stores "N".
            entity.Property(e => e.TdcDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("tdc_del_logica");
            entity.Property(e => e.TdcDescr)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("TDC_DESCR");
            entity.Property(e => e.TdcIdadeMax).HasColumnName("TDC_IDADE_MAX");
            entity.Property(e => e.TdcIdadeMin).HasColumnName("TDC_IDADE_MIN");
            entity.Property(e => e.TdcIndExtraInfo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TDC_IND_EXTRA_INFO");
            entity.Property(e => e.TdcNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("TDC_NOME");
            // numeric(6, 2) keeps two decimals and four integer digits, so 1234.56 fits but
            // 12345.00 overflows. The numeric(8, 2) column tdc_perc_max below allows values up to
            // 999999.99.
            entity.Property(e => e.TdcPerc)
                .HasColumnType("numeric(6, 2)")
                .HasColumnName("TDC_PERC");
            entity.Property(e => e.TdcPercMax)
                .HasColumnType("numeric(8, 2)")
                .HasColumnName("tdc_perc_max");
            // As with tdc_del_logica, "B" comes from the database only when the property is null
            // at insert. A value the caller sets explicitly is written as given.
            entity.Property(e => e.TdcRestFormaPag)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("B")
                .HasColumnName("TDC_REST_FORMA_PAG");
            entity.Property(e => e.TdcTextoInfoExtra)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("TDC_TEXTO_INFO_EXTRA");
            // The database supplies 999999 only when the property holds its CLR default at insert.
            // numeric(16, 2) leaves 14 integer digits, which is ample for that value.
            entity.Property(e => e.TdcValorMax)
                .HasColumnType("numeric(16, 2)")
                .HasDefaultValue(999999m)
                .HasColumnName("TDC_VALOR_MAX");
            entity.Property(e => e.TdcValorMin)
                .HasColumnType("numeric(16, 2)")
                .HasColumnName("TDC_VALOR_MIN");
        });
    }
}
