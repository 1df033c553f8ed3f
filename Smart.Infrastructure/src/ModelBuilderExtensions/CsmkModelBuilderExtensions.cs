/*
 * Maps Csmk onto the CSMK table, with key constraint PK_CSMK_COD on CSMK_COD and a 255-character
 * non-Unicode description. Both ConfigureCsmk overloads forward to Configure, and the
 * parameterless overload passes "image" as tipoBinario.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class CsmkModelBuilderExtensions
    {
        public static void ConfigureCsmk(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

      

        public static void ConfigureCsmk(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Csmk>(entity =>
            {
                entity.HasKey(e => e.CsmkCod)
                    .HasName("PK_CSMK_COD");

                entity.ToTable("CSMK");

                // Neither EF Core nor the database generates this key, so each new Csmk must
                // arrive with its CsmkCod already set.
                entity.Property(e => e.CsmkCod)
                    .ValueGeneratedNever()
                    .HasColumnName("CSMK_COD");

                entity.Property(e => e.CsmkDesc)
                    .IsUnicode(false)
                    .HasMaxLength(255)
                    .HasColumnName("CSMK_DESC");

            });
        }

    }
}
