/*
 * Maps ImgCap onto the IMG_CAP table with a three-column key. Both ConfigureImgCap overloads call
 * Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ImgCapModelBuilderExtensions
{
    public static void ConfigureImgCap(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");
    
    public static void ConfigureImgCap(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ImgCap>(entity =>
        {
            // The key order is ImgCapPacReg, ImgCapCapNum, ImgCapImgCod. No fill factor is set, so
            // the server default applies to this index.
            entity.HasKey(e => new { e.ImgCapPacReg, e.ImgCapCapNum, e.ImgCapImgCod }).HasName("img_cap_pk");

            entity.ToTable("IMG_CAP");

            entity.Property(e => e.ImgCapPacReg).HasColumnName("IMG_CAP_PAC_REG");
            entity.Property(e => e.ImgCapCapNum).HasColumnName("IMG_CAP_CAP_NUM");
            // numeric(8, 0) holds whole numbers of up to eight digits, so 99999999 is the largest
            // value that fits.
            entity.Property(e => e.ImgCapImgCod)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("IMG_CAP_IMG_COD");
        });
    }
}
