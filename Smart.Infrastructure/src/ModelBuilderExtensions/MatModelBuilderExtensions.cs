/*
 * Maps the Mat entity onto table MAT for Entity Framework Core, setting its single-column key,
 * column names, string lengths and one fixed-precision numeric column inside one extension method
 * on ModelBuilder.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MatModelBuilderExtensions
{
    public static void ConfigureMat(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Mat>(entity =>
        {
            // MatCod alone identifies a row, and the primary key constraint is named mat_pk.
            entity.HasKey(e => e.MatCod).HasName("mat_pk");

            entity.ToTable("MAT");

            entity.Property(e => e.MatCod).HasColumnName("MAT_COD");
            entity.Property(e => e.MatDescResumida)
                .HasMaxLength(60)
                .IsUnicode(false)
                .HasColumnName("MAT_DESC_RESUMIDA");
            entity.Property(e => e.MatCodAnvisa)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("MAT_COD_ANVISA");
            entity.Property(e => e.MatCodRefFabric)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("MAT_COD_REF_FABRIC");
            // numeric(14, 4) keeps four decimal places and ten integer digits, so 1234567890.1234
            // fits but 10000000000 does not.
            entity.Property(e => e.MatVlrPm)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("MAT_VLR_PM");
            // This is a fixed-length column of 8 non-Unicode characters, so a shorter code is
            // stored padded with spaces up to 8.
            entity.Property(e => e.MatSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("MAT_SMK_COD");
        });
    }
}
