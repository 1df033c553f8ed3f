using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Provides extension methods for configuring the <see cref="Rcd"/> entity.
    /// </summary>
    public static class RcdModelBuilderExtensions
    {
        /// <summary>
        /// Configures the <see cref="Rcd"/> entity with the specified model builder.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        public static void ConfigureRcd(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder,"image");
        }

        /// <summary>
        /// Configures the <see cref="Rcd"/> entity with the specified model builder.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <param name="tipoBinario">The database binary type: "image" or "varbinary(max)"</param>
        public static void ConfigureRcd(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder,tipoBinario);
        }
        /// <summary>
        /// Configures the <see cref="Rcd"/> entity with the specified model builder.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <param name="tipoBinario">The database binary type: "image" or "varbinary(max)"</param>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Rcd>(entity =>
            {
                // The key has six parts, and their order defines the primary key's column order.
                // Every part must be set before insert, and rows are unique only on the full
                // combination.
                entity.HasKey(e => new { e.RcdRclPac, e.RcdRclTpcod, e.RcdRclCod, e.RcdRclDthr, e.RcdDscCod, e.RcdAtrNum }).HasName("rcd_pk");

                // Declaring the trigger makes EF Core on SQL Server save without an OUTPUT clause.
                // SQL Server rejects OUTPUT without INTO on tables that have triggers, so removing
                // this would make inserts and updates fail.
                entity.ToTable("rcd", tb => tb.HasTrigger("tg_rcd_log"));

                
                entity.Property(e => e.RcdRclPac)
                    .HasColumnName("rcd_rcl_pac");
                entity.Property(e => e.RcdRclTpcod)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("rcd_rcl_tpcod");
                // This is a char(8) key column, so the database pads stored values with spaces.
                // SQL Server ignores trailing spaces when comparing, but EF's change tracker
                // compares strings exactly. A padded and an unpadded code can therefore be tracked
                // as different entities even though they refer to the same row.
                entity.Property(e => e.RcdRclCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("rcd_rcl_cod");
                // This key column is "datetime", which rounds to about 3 ms. DateTime values that
                // differ by less than that can map to the same stored key.
                entity.Property(e => e.RcdRclDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("rcd_rcl_dthr");
                entity.Property(e => e.RcdDscCod)
                    .HasColumnName("rcd_dsc_cod");
                entity.Property(e => e.RcdAtrNum)
                    .HasColumnName("rcd_atr_num");
                entity.Property(e => e.RcdCritico)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("rcd_critico");
                entity.Property(e => e.RcdDthrProcessamento)
                    .HasColumnType("datetime")
                    .HasColumnName("rcd_dthr_processamento");
                entity.Property(e => e.RcdMetodo)
                    .HasColumnName("rcd_metodo");
                entity.Property(e => e.RcdUnid)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("RCD_UNID");
                // The legacy "text" type has no length limit here.
                entity.Property(e => e.RcdValor)
                    .HasColumnType("text")
                    .HasColumnName("rcd_valor");
                
            });
        }
    }
}
