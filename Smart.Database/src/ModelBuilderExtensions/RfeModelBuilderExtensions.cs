/*
 * Maps the Rfe entity to the RFE table, keyed by RfeStrCod, RfePsvCod and RfePsvFilaAnterior
 * together. Each of those key columns is wired to a principal entity through its own named foreign
 * key constraint. As in the sibling configuration classes, both ConfigureRfe overloads delegate to
 * Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    /// <summary>
    /// Classe de extensão de RfeModelBuilder.
    /// </summary>
    public static class RfeModelBuilderExtensions
    {
        /// <summary>
        /// Método de configuração de RfeModelBuilder com tipo de binário padrão.
        /// </summary>
        public static void ConfigureRfe(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Método de configuração de RfeModelBuilder.
        /// </summary>
        public static void ConfigureRfe(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Método de configuração de RfeModelBuilder.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Rfe>(entity =>
            {
                // Composite key: a row is unique only by all three values together. The same
                // RfePsvCod may repeat under a different RfeStrCod or RfePsvFilaAnterior. The
                // order of the properties here is the key's column order.
                entity.HasKey(e => new { e.RfeStrCod, e.RfePsvCod, e.RfePsvFilaAnterior })
                    .HasName("rfe_pk");

                entity.ToTable("RFE");

                entity.Property(e => e.RfeStrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("RFE_STR_COD");
                entity.Property(e => e.RfePsvCod)
                    .HasColumnName("RFE_PSV_COD");
                entity.Property(e => e.RfePsvFilaAnterior)
                    .HasColumnName("RFE_PSV_FILA_ANTERIOR");
                // HasDefaultValue("F") lets the database supply "F" when an inserted entity leaves
                // RfeIndRegra null. EF Core omits a property still at its CLR default, so the
                // column default applies.
                entity.Property(e => e.RfeIndRegra)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("F")
                    .HasColumnName("RFE_IND_REGRA");

                // RfePsvCod and RfePsvFilaAnterior both point at the same principal type, so each
                // relationship names its own inverse collection. Without that pairing EF Core
                // could not tell which navigation belongs to which foreign key.
                entity.HasOne(d => d.RfePsvCodNavigation)
                    .WithMany(p => p.RfeRfePsvCodNavigations)
                    .HasForeignKey(d => d.RfePsvCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("rfe_psv_fk1");

                entity.HasOne(d => d.RfePsvFilaAnteriorNavigation)
                    .WithMany(p => p.RfeRfePsvFilaAnteriorNavigations)
                    .HasForeignKey(d => d.RfePsvFilaAnterior)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("rfe_psv_fk2");

                entity.HasOne(d => d.RfeStrCodNavigation)
                    .WithMany(p => p.Rves)
                    .HasForeignKey(d => d.RfeStrCod)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("rfe_str_fk");
            });
        }
    }
}
