/*
 * Maps the ImgCap entity onto table IMG_CAP with a three-column composite key. Both
 * ConfigureImgCap overloads pass their string on to Configure, which registers the whole mapping
 * through one ModelBuilder.Entity call while the model is built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions
{
    public static class ImgCapModelBuilderExtensions
    {
        public static void ConfigureImgCap(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

        public static void ConfigureImgCap(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) =>
            modelBuilder.Entity<ImgCap>(entity =>
            {
                // The anonymous type's member order sets the key column order: ImgCapPacReg, then
                // ImgCapCapNum, then ImgCapImgCod. Each such triple can appear only once.
                entity.HasKey(e => new { e.ImgCapPacReg, e.ImgCapCapNum, e.ImgCapImgCod })
                    .HasName("img_cap_pk");

                entity.ToTable("IMG_CAP");

                entity.Property(e => e.ImgCapPacReg).HasColumnName("IMG_CAP_PAC_REG");

                entity.Property(e => e.ImgCapCapNum).HasColumnName("IMG_CAP_CAP_NUM");

                // numeric(8, 0) matches IMG_COD in the Img mapping, so codes of up to 99,999,999
                // fit.
                entity.Property(e => e.ImgCapImgCod)
                    .HasColumnName("IMG_CAP_IMG_COD")
                    .HasColumnType("numeric(8, 0)");
            });
    }
}
