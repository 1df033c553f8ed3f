/*
 * Maps the PatRef entity to pat_ref for EF Core, giving each column a name and either a
 * fixed-width text type or an explicit numeric type. With no HasKey call here, EF's naming
 * convention picks PatRefId as the key, because it matches the entity name plus "Id". Both
 * ConfigurePatRef overloads forward to the same Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class PatRefModelBuilderExtensions
    {
        public static void ConfigurePatRef(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, tipoBinario: "image");
        }

        public static void ConfigurePatRef(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<PatRef>(entity =>
            {
                entity.ToTable("pat_ref");

                // numeric(18, 0) stores only whole numbers of up to 18 digits, so the mapped CLR
                // value must fit that range to be saved.
                entity.Property(e => e.PatRefId)
                    .HasColumnType("numeric(18, 0)")
                    .HasColumnName("pat_ref_id");
                entity.Property(e => e.PatRefAcao)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_ref_acao");
                entity.Property(e => e.PatRefBunCod)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_ref_bun_cod");
                entity.Property(e => e.PatRefCalcUnid)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_ref_calc_unid");
                // numeric(18, 2) keeps two decimal places and up to 16 digits before the point, so
                // 9999999999999999.99 is the largest value it can hold.
                entity.Property(e => e.PatRefCalcValor)
                    .HasColumnType("numeric(18, 2)")
                    .HasColumnName("pat_ref_calc_valor");
                // The age bounds are independent columns. Nothing in this mapping ties
                // PatRefIdadeMin to be at most PatRefIdadeMax, and the same holds for the weight,
                // sc and value pairs.
                entity.Property(e => e.PatRefIdadeMax)
                    .HasColumnType("numeric(18, 0)")
                    .HasColumnName("pat_ref_idade_max");
                entity.Property(e => e.PatRefIdadeMin)
                    .HasColumnType("numeric(18, 0)")
                    .HasColumnName("pat_ref_idade_min");
                entity.Property(e => e.PatRefIndVerao)
                    .HasMaxLength(1)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_ref_ind_verao");
                // This is char(3), the same width as PatCod on Pat and PatCid, so a code copied
                // from there fits unchanged. No relationship to Pat is configured in this method.
                entity.Property(e => e.PatRefPatCod)
                    .HasMaxLength(3)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasColumnName("pat_ref_pat_cod");
                entity.Property(e => e.PatRefPeriodo)
                    .HasColumnType("numeric(18, 0)")
                    .HasColumnName("pat_ref_periodo");
                entity.Property(e => e.PatRefPesoMax)
                    .HasColumnType("numeric(18, 2)")
                    .HasColumnName("pat_ref_peso_max");
                entity.Property(e => e.PatRefPesoMin)
                    .HasColumnType("numeric(18, 2)")
                    .HasColumnName("pat_ref_peso_min");
                entity.Property(e => e.PatRefScMax)
                    .HasColumnType("numeric(18, 2)")
                    .HasColumnName("pat_ref_sc_max");
                entity.Property(e => e.PatRefScMin)
                    .HasColumnType("numeric(18, 2)")
                    .HasColumnName("pat_ref_sc_min");
                // varchar(20) holds the value unpadded, matching the width used for PatUtc on Pat.
                entity.Property(e => e.PatRefUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("pat_ref_utc");
                entity.Property(e => e.PatRefValorMax)
                    .HasColumnType("numeric(18, 0)")
                    .HasColumnName("pat_ref_valor_max");
                entity.Property(e => e.PatRefValorMin)
                    .HasColumnType("numeric(18, 0)")
                    .HasColumnName("pat_ref_valor_min");
            });
        }
    }
}
