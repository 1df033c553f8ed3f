/*
 * Maps CrCls onto the CR_CLS table with a three-column composite primary key named cr_cls_pk, and
 * gives each property its upper-case column name and its text limits.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class CrClsModelBuilderExtensions
    {
        public static void ConfigureCrCls(this ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<CrCls>(entity =>
            {
                // Rows are told apart by all three values together, so two rows with the same
                // CrClsPacReg and CrClsDthr are allowed only when their CrClsDthrReg differs.
                entity.HasKey(e => new { e.CrClsPacReg, e.CrClsDthr, e.CrClsDthrReg })
                    .HasName("cr_cls_pk");

                entity.ToTable("CR_CLS");

                entity.Property(e => e.CrClsPacReg).HasColumnName("CR_CLS_PAC_REG");

                // SQL Server datetime stores time in steps of about 3 milliseconds, so two key
                // values closer than that round to the same instant and can collide.
                entity.Property(e => e.CrClsDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("CR_CLS_DTHR");

                entity.Property(e => e.CrClsDthrReg)
                    .HasColumnType("datetime")
                    .HasColumnName("CR_CLS_DTHR_REG");

                // Same 16-character non-Unicode shape as CR_COR_COD, so any code from CR_COR fits
                // here unchanged.
                entity.Property(e => e.CrClsCorCod)
                    .IsUnicode(false)
                    .HasMaxLength(16)
                    .HasColumnName("CR_CLS_COR_COD");

                entity.Property(e => e.CrClsHspNum).HasColumnName("CR_CLS_HSP_NUM");

                entity.Property(e => e.CrClsDelLogica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("CR_CLS_DEL_LOGICA");

                entity.Property(e => e.CrClsProc)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("CR_CLS_PROC");
            });
        }
    }
}
