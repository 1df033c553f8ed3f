/*
 * Maps ImgFdl onto table IMG_FDL as a keyless entity with three columns that all share the
 * IMG_FDL_ prefix. ConfigureImgFdl forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ImgFdlModelBuilderExtensions
{
    public static void ConfigureImgFdl(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ImgFdl>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.ImgFdlFdlId).HasColumnName("IMG_FDL_FDL_ID");
            // Each property lambda must be a plain member access on e. Any other expression makes
            // EF Core throw when the model is built.
            entity.Property(e => e.ImgFdlDelLogica).HasColumnName("IMG_FDL_DEL_LOGICA");
            entity.Property(e => e.ImgFdlImgCod).HasColumnName("IMG_FDL_IMG_COD");

            entity.ToTable("IMG_FDL");
        });
    }
}
