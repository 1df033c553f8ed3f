/*
 * Maps the Dpr entity to the dpr table. The key combines dpr_cod and dpr_int_bko_codigo, and
 * dpr_int_bko_codigo is also a foreign key to the principal's Dprs collection. Both ConfigureDpr
 * overloads forward to Configure, which holds all of the mapping.
 */
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class DprModelBuilderExtensions
    {
        public static void ConfigureDpr(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureDpr(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Dpr>(entity =>
            {
                // A row is identified by both columns together, so the same dpr_cod can appear
                // once under each different dpr_int_bko_codigo value.
                entity.HasKey(e => new { e.DprCod, e.DprIntBkoCodigo })
                    .HasName("pk_dpr");

                entity.ToTable("dpr");

                entity.Property(e => e.DprCod)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("dpr_cod");

                entity.Property(e => e.DprIntBkoCodigo)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .HasColumnName("dpr_int_bko_codigo");

                entity.Property(e => e.DprDesc)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("dpr_desc");

                // ClientSetNull gives the database constraint fk_int_bko2 no cascading action, so
                // the database refuses to delete a principal while dpr rows still refer to it.
                entity.HasOne(d => d.DprIntBkoCodigoNavigation)
                    .WithMany(p => p.Dprs)
                    .HasForeignKey(d => d.DprIntBkoCodigo)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("fk_int_bko2");
            });
        }
    }
}
