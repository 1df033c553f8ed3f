/*
 * Maps the Ldf entity onto the table "ldf" for Entity Framework Core: a single fixed-length key, a
 * whole-number size column, a two-character type code and a text body. Both ConfigureLdf overloads
 * hand off to Configure. Configure registers the mapping through modelBuilder.Entity, so it has to
 * run while the model is being built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class LdfModelBuilderExtensions
    {
        /// <summary>
        /// The parameterless overload passes "image" as the binary type name.
        /// </summary>
        public static void ConfigureLdf(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }
        public static void ConfigureLdf(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Ldf>(entity =>
            {
                // The primary key constraint is named "ldf_pk" so that generated SQL uses that
                // constraint name.
                entity.HasKey(e => e.LdfSmk).HasName("ldf_pk");

                entity.ToTable("ldf");

                // This is a fixed-length, non-Unicode column of 8 characters, so a shorter key
                // comes back padded with trailing spaces.
                entity.Property(e => e.LdfSmk)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ldf_smk");
                // numeric(14, 0) holds only whole numbers of up to 14 digits, so the largest value
                // it can store is 99,999,999,999,999.
                entity.Property(e => e.LdfTam)
                    .HasColumnType("numeric(14, 0)")
                    .HasColumnName("ldf_tam");
                entity.Property(e => e.LdfTipo)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("ldf_tipo");
                entity.Property(e => e.LdfTxt).HasColumnType("text")
                    .HasColumnName("ldf_txt");
            });
        }
    }
}
