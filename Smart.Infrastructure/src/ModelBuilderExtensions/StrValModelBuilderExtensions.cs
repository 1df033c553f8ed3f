/*
 * Registers the StrVal entity on the str_val table. ConfigureStrVal, with or without tipoBinario,
 * calls Configure, which sets a single-column key and maps two columns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    public static class StrValModelBuilderExtensions
    {
        public static void ConfigureStrVal(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureStrVal(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<StrVal>(entity =>
            {
                entity.HasKey(e => e.StrCod)
                    .HasName("PK_STR_VAL");

                entity.ToTable("str_val");

                // The code is the whole key, so each code has at most one row; being fixed-width,
                // a shorter code is padded to three characters.
                entity.Property(e => e.StrCod)
                    .HasColumnName("str_cod")
                    .IsFixedLength()
                    .HasMaxLength(3)
                    .IsUnicode(false);

                // No length or type is given, so the column type follows the CLR type of
                // NumDiasVal by convention.
                entity.Property(e => e.NumDiasVal).HasColumnName("num_dias_val");
            });
        }
    }
}
