/*
 * Registers the Entity Framework Core mapping of the Tdc entity onto the TDC table: the primary
 * key and its constraint name, column names, string sizes, numeric SQL types and database
 * defaults. Both ConfigureTdc overloads end in Configure, and the parameterless one passes
 * "image". Whichever is called during model building, the resulting mapping is the same.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
            // A one-member anonymous type still gives a single-column key on TDC_COD. HasName sets
            // the name of the primary key constraint that migrations create.
            entity.HasKey(e => new { e.TdcCod })
                .HasName("tdc_pk");

            entity.ToTable("TDC");

            // Non-Unicode plus fixed length gives a char(10)-style column on SQL Server, so a code
            // such as "AB" is stored with eight trailing spaces.
            entity.Property(e => e.TdcCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TDC_COD");

            entity.Property(e => e.TdcAutorizacao)
                .HasColumnName("TDC_AUTORIZACAO");

            // This is a database default. When the property holds its CLR default at insert, EF
            // Core leaves the column out and the database stores "N".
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

            entity.Property(e => e.TdcIdadeMax)
                .HasColumnName("TDC_IDADE_MAX");

            entity.Property(e => e.TdcIdadeMin)
                .HasColumnName("TDC_IDADE_MIN");

            entity.Property(e => e.TdcIndExtraInfo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TDC_IND_EXTRA_INFO");

            entity.Property(e => e.TdcNome)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("TDC_NOME");

            // numeric(6, 2) allows four integer digits and two decimals, so its largest value is
            // 9999.99. tdc_perc_max below, at numeric(8, 2), reaches 999999.99.
            entity.Property(e => e.TdcPerc)
                .HasColumnType("numeric(6, 2)")
                .HasColumnName("TDC_PERC");

            entity.Property(e => e.TdcPercMax)
                .HasColumnType("numeric(8, 2)")
                .HasColumnName("tdc_perc_max");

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

            // 999999 fits within the fourteen integer digits that numeric(16, 2) allows. Like the
            // other defaults, it applies only when EF Core omits the column from the insert.
            entity.Property(e => e.TdcValorMax)
                .HasDefaultValue(999999m)
                .HasColumnType("numeric(16, 2)")
                .HasColumnName("TDC_VALOR_MAX");

            entity.Property(e => e.TdcValorMin)
                .HasColumnType("numeric(16, 2)")
                .HasColumnName("TDC_VALOR_MIN");
        });
    }
}
