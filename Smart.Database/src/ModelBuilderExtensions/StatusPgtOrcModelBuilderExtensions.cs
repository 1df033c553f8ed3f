/*
 * Maps the StatusPgtOrc entity onto the STATUS_PGT_ORC table for Entity Framework Core. The table
 * has a variable-length text key, two fixed one-character columns and two description columns.
 * Both ConfigureStatusPgtOrc overloads forward to Configure, the parameterless one passing
 * "image". Configure sets the key, the column names and the string widths in a single
 * Entity<StatusPgtOrc> call.
 */
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class StatusPgtOrcModelBuilderExtensions
    {
        public static void ConfigureStatusPgtOrc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureStatusPgtOrc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<StatusPgtOrc>(entity =>
            {
                // The explicit constraint name replaces the PK_STATUS_PGT_ORC name that EF Core
                // would otherwise generate.
                entity.HasKey(e => e.CodStatus)
                    .HasName("STATUS_PGT_ORC_PK");

                entity.ToTable("STATUS_PGT_ORC");

                // This key has no IsFixedLength, so it maps to a variable-length column of up to
                // 10 characters. Shorter codes are stored without padding.
                entity.Property(e => e.CodStatus)
                    .HasColumnName("COD_STATUS")
                    .HasMaxLength(10)
                    .IsUnicode(false);

                // Cancela and Executavel each hold exactly one non-Unicode character.
                entity.Property(e => e.Cancela)
                    .HasColumnName("CANCELA")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Both description columns allow up to 30 non-Unicode characters.
                entity.Property(e => e.DscStatus)
                    .HasColumnName("DSC_STATUS")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.DscStatusExt)
                    .HasColumnName("DSC_STATUS_EXT")
                    .HasMaxLength(30)
                    .IsUnicode(false);

                entity.Property(e => e.Executavel)
                    .HasColumnName("EXECUTAVEL")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
        }
    }
}
