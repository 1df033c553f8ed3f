/*
 * Maps the SscSmkFree entity onto the SSC_SMK_FREE table for Entity Framework Core, with a
 * two-column key and fixed-width codes. The ConfigureSscSmkFree overloads forward to Configure,
 * the parameterless one passing "image". Configure does all of the mapping in one
 * Entity<SscSmkFree> call.
 */
using Smart.Api.Models;
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class SscSmkFreeModelBuilderExtensions
    {
        public static void ConfigureSscSmkFree(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureSscSmkFree(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<SscSmkFree>(entity =>
            {
                // The key is composite, in the order SmkTipo then SmkCod, so lookups by key such
                // as Find take both values in that order. With no HasName call, EF Core names the
                // constraint by convention.
                entity.HasKey(e => new { e.SmkTipo, e.SmkCod });

                entity.ToTable("SSC_SMK_FREE");

                entity.Property(e => e.SmkTipo)
                    .HasColumnName("SMK_TIPO")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.SmkCod)
                    .HasColumnName("SMK_COD")
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength();

                // These four columns are only renamed, so their types and nullability come from
                // the property types.
                entity.Property(e => e.SmkAtrNum).HasColumnName("SMK_ATR_NUM");

                entity.Property(e => e.SmkDscCod).HasColumnName("SMK_DSC_COD");

                entity.Property(e => e.SmkPrdFree).HasColumnName("SMK_PRD_FREE");

                entity.Property(e => e.SmkQtdFree).HasColumnName("SMK_QTD_FREE");
            });
        }
    }
}
