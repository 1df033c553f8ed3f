/*
 * Maps the ImgPsv entity onto table IMG_PSV, with a composite key of ImgPsvPsvCod and ImgPsvImgCod
 * plus one fixed three-character code. Both ConfigureImgPsv overloads pass their string on to
 * Configure, which registers the mapping through one ModelBuilder.Entity call.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class ImgPsvModelBuilderExtensions
    {
        public static void ConfigureImgPsv(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

        public static void ConfigureImgPsv(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) =>
            modelBuilder.Entity<ImgPsv>(entity =>
            {
                // ImgPsvPsvCod is the first key column, so each pairing of that code with an image
                // code can appear only once.
                entity.HasKey(e => new { e.ImgPsvPsvCod, e.ImgPsvImgCod })
                    .HasName("img_psv_pk");

                entity.ToTable("IMG_PSV");

                entity.Property(e => e.ImgPsvPsvCod).HasColumnName("IMG_PSV_PSV_COD");

                // numeric(8, 0) matches IMG_COD in the Img mapping.
                entity.Property(e => e.ImgPsvImgCod)
                    .HasColumnName("IMG_PSV_IMG_COD")
                    .HasColumnType("numeric(8, 0)");

                // Non-Unicode and fixed length give char(3), so the database pads shorter codes
                // with trailing spaces.
                entity.Property(e => e.ImgPsvStrCod)
                    .IsUnicode(false)
                    .HasColumnName("IMG_PSV_STR_COD")
                    .HasMaxLength(3)
                    .IsFixedLength();
            });
    }
}
