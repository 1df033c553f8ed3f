/*
 * Maps ImgPsv onto IMG_PSV with a two-part key on ImgPsvPsvCod and ImgPsvImgCod, column names and
 * a fixed char(3) code column. Both ConfigureImgPsv overloads reach Configure, and the
 * parameterless one passes "image", matching the other image mappings.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ImgPsvModelBuilderExtensions
{
    public static void ConfigureImgPsv(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureImgPsv(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ImgPsv>(entity =>
        {
            entity.HasKey(e => new { e.ImgPsvPsvCod, e.ImgPsvImgCod }).HasName("img_psv_pk");
            entity.ToTable("IMG_PSV");
            entity.Property(e => e.ImgPsvPsvCod).HasColumnName("IMG_PSV_PSV_COD");
            // Same numeric(8, 0) type as IMG_COD, so image codes above 99,999,999 fail on save.
            entity.Property(e => e.ImgPsvImgCod).HasColumnType("numeric(8, 0)");
            entity.Property(e => e.ImgPsvImgCod).HasColumnName("IMG_PSV_IMG_COD");
            // char(3) returns shorter values space-padded, so "A1" reads back as "A1 ".
            entity.Property(e => e.ImgPsvStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength(true);
            entity.Property(e => e.ImgPsvStrCod).HasColumnName("IMG_PSV_STR_COD");
        });
    }
}
