/*
 * Maps the TdcMtv entity onto the TDC_MTV table for Entity Framework Core, naming its key
 * constraint, columns and string sizes. Both ConfigureTdcMtv overloads forward to Configure, and
 * the parameterless one passes "image". All three entry points therefore produce the same mapping.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
            entity.HasKey(e => e.TdcMtvCod)
                .HasName("TDC_MTV_PK");

            entity.ToTable("TDC_MTV");

            // ValueGeneratedNever stops the database from generating TDC_MTV_COD. Each new row
            // must have its code set before SaveChanges, because whatever value the property holds
            // is inserted as is.
            entity.Property(e => e.TdcMtvCod)
                .ValueGeneratedNever()
                .HasColumnName("TDC_MTV_COD");

            // TDC_COD has the same ten-character, fixed-width, non-Unicode shape as the key in the
            // TDC mapping, so values in the two columns pad and compare alike.
            entity.Property(e => e.TdcCod)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("TDC_COD");

            // Only a column name is given here, so the SQL type of TDC_MTV_DEL_LOGICA follows EF
            // Core's convention for its CLR type.
            entity.Property(e => e.TdcMtvDelLogica)
                .HasColumnName("TDC_MTV_DEL_LOGICA");

            entity.Property(e => e.TdcMtvDsc)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("TDC_MTV_DSC");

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
