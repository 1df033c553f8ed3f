/*
 * Maps the Ssc entity onto the "ssc" table for Entity Framework Core, setting its key, column
 * names and string widths. Both ConfigureSsc overloads only forward to Configure, the
 * parameterless one passing "image" as the binary type name. Configure registers everything in one
 * Entity<Ssc> call on the ModelBuilder it is given.
 */
using Smart.Database.Models;
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class SscModelBuilderExtensions
    {
        public static void ConfigureSsc(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        public static void ConfigureSsc(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Ssc>(entity =>
            {
                // Without HasName, EF Core would name this key constraint PK_ssc by convention.
                entity.HasKey(e => e.SscCod)
                    .HasName("PK__ssc__F097CD829C298820");

                entity.ToTable("ssc");

                // Length 3, non-Unicode and fixed length together describe a char(3) column on SQL
                // Server, which pads shorter values with trailing spaces.
                entity.Property(e => e.SscCod)
                    .HasColumnName("ssc_cod")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();

                entity.Property(e => e.SscIndConvenio)
                    .HasColumnName("ssc_ind_convenio")
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength();

                // Only the column name is set here, so the column type and nullability follow the
                // CLR property type.
                entity.Property(e => e.SscNumDiasVctVincTransp).HasColumnName("ssc_num_dias_vct_vinc_transp");

                entity.Property(e => e.SscTab)
                    .HasColumnName("ssc_tab")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength();
            });
        }
    }
}
