/*
 * Registers the keyless Cot entity against the cot table, naming each column and sizing the two
 * code columns as fixed-width non-Unicode text.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class CotModelBuilderExtensions
    {
        public static void ConfigureCot(this ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Cot>(entity =>
            {
                entity.HasNoKey();

                entity.ToTable("cot");

                // Fixed-length columns pad shorter values with trailing spaces, so a 3-character
                // sigla is read back as 6 characters.
                entity.Property(e => e.CotUmoSigla)
                    .HasMaxLength(6)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("cot_umo_sigla");

                entity.Property(e => e.CotCnvCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("cot_cnv_cod");

                entity.Property(e => e.CotDtInic)
                    .HasColumnName("cot_dt_inic");

                entity.Property(e => e.CotDtFinal)
                    .HasColumnName("cot_dt_final");

                // decimal(20, 10) keeps 10 digits after the point and 10 before it, so the largest
                // value it can hold is 9999999999.9999999999.
                entity.Property(e => e.CotValor)
                    .HasColumnType("decimal(20, 10)")
                    .HasColumnName("cot_valor");
            });
        }
    }
}
