/*
 * Maps the Dpv entity to the dpv table, with a five-column key and a composite foreign key back to
 * Dpr. The foreign key columns carry the same lengths as Dpr's key columns. Both ConfigureDpv
 * overloads forward to Configure, which holds all of the mapping.
 */
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class DpvModelBuilderExtensions
    {
        public static void ConfigureDpv(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureDpv(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Dpv>(entity =>
            {
                // All five columns together form the key, so a given pair of dpv_cod_externo and
                // dpv_cod_interno values can appear once for each combination of Dpr entry and
                // dpv_emp_cod.
                entity.HasKey(e => new { e.DpvDprCod, e.DpvCodExterno, e.DpvCodInterno, e.DpvDprIntBkoCodigo, e.DpvEmpCod })
                    .HasName("PK__dpv__8AA6E03062DB39DA");

                entity.ToTable("dpv");

                // Length 10 matches dpr_cod in Dpr, which this column refers to through fk_dpr.
                entity.Property(e => e.DpvDprCod)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("dpv_dpr_cod");

                entity.Property(e => e.DpvCodExterno)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("dpv_cod_externo");

                entity.Property(e => e.DpvCodInterno)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("dpv_cod_interno");

                // Length 2 matches dpr_int_bko_codigo in Dpr, the second column of the key this
                // foreign key points to.
                entity.Property(e => e.DpvDprIntBkoCodigo)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .HasColumnName("dpv_dpr_int_bko_codigo");

                entity.Property(e => e.DpvEmpCod).HasColumnName("dpv_emp_cod");

                // The foreign key columns are listed in the same order as Dpr's key, DprCod then
                // DprIntBkoCodigo; swapping them would pair dpv_dpr_cod with the wrong principal
                // column. ClientSetNull leaves fk_dpr without a cascade, so the database refuses
                // to delete a Dpr row while dpv rows still refer to it.
                entity.HasOne(d => d.Dpr)
                    .WithMany(p => p.Dpvs)
                    .HasForeignKey(d => new { d.DpvDprCod, d.DpvDprIntBkoCodigo })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fk_dpr");
            });
        }
    }
}
