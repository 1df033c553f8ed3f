/*
 * Maps the ExmInc entity to the EXM_INC table, setting its composite key, column names, and SQL
 * types and lengths. Unlike the other builders it has a single entry point that takes no
 * binary-type argument.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExmIncModelBuilderExtensions
{
    public static void ConfigureExmInc(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<ExmInc>(entity =>
        {
            // One exam code can have several rows as long as each row has a different EXM_I_QT
            // value.
            entity.HasKey(e => new { e.ExmIExmCod, e.ExmIQt }).HasName("exm_inc_pk");

            entity.ToTable("EXM_INC");

            // This column uses the same numeric(6, 0) type as EXF_EXM_COD, so it is limited to
            // whole numbers of up to six digits.
            entity.Property(e => e.ExmIExmCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("EXM_I_EXM_COD");
            entity.Property(e => e.ExmIQt).HasColumnName("EXM_I_QT");
            entity.Property(e => e.ExmISmkCod)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("EXM_I_SMK_COD");
            // Stored as char(1): exactly one non-Unicode character, alongside the varchar(16) code
            // in EXM_I_SMK_COD.
            entity.Property(e => e.ExmISmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_I_SMK_TIPO");
        });
    }
}
