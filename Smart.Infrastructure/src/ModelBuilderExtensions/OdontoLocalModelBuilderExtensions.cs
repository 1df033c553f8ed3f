/*
 * Maps OdontoLocal to odonto_local with a key and column mappings only. No relationship is
 * declared here, so OdontoHemiarcoCod and OdontoCod are plain columns in this model. The
 * ConfigureOdontoLocal overloads forward to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class OdontoLocalModelBuilderExtensions
    {
        public static void ConfigureOdontoLocal(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureOdontoLocal(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<OdontoLocal>(entity =>
            {
                // The explicit key name makes migrations use it instead of EF's default name,
                // PK_odonto_local.
                entity.HasKey(e => e.OdontoLocalId).HasName("PK__odonto_l__8AC35300ABEB00AF");
                entity.Property(e => e.OdontoHemiarcoCod).HasColumnName("ODONTO_HEMIARCO_COD");
                entity.Property(e => e.OdontoCod).HasColumnName("ODONTO_COD");

                entity.ToTable("odonto_local");

                entity.Property(e => e.OdontoLocalId)
                    .ValueGeneratedNever()
                    .HasColumnName("odonto_local_id");
                // In this non-Unicode varchar(99) column, characters outside the column's code
                // page are not kept as entered.
                entity.Property(e => e.OdontoLocalDescr)
                    .HasMaxLength(99)
                    .IsUnicode(false)
                    .HasColumnName("odonto_local_descr");
                entity.Property(e => e.OdontoLocalStatus)
                    .IsFixedLength()
                    .IsUnicode(false)
                    .HasMaxLength(1)
                    .HasColumnName("odonto_local_status");
            });
        }
    }
}
