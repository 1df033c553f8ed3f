/*
 * Maps the FdiImg entity onto the SQL Server table FDI_IMG, keyed on three columns. Both
 * ConfigureFdiImg overloads delegate to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class FdiImgModelBuilderExtensions
{
    public static void ConfigureFdiImg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureFdiImg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<FdiImg>(entity =>
        {
            // The key column order is FDI_IMG_FDL_ID, FDI_IMG_IMG_COD, FDI_IMG_PSV_COD, and only
            // the full triple must be unique.
            entity.HasKey(e => new { e.FdiImgFdlId, e.FdiImgImgCod, e.FdiImgPsvCod })
                .HasName("fdi_img_pk");

            entity.ToTable("FDI_IMG");

            entity.Property(e => e.FdiImgFdlId).HasColumnName("FDI_IMG_FDL_ID");

            // numeric(8, 0) caps the image code at 99999999 and stores no decimal places.
            entity.Property(e => e.FdiImgImgCod)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("FDI_IMG_IMG_COD");

            entity.Property(e => e.FdiImgPsvCod).HasColumnName("FDI_IMG_PSV_COD");
        });
    }
}
