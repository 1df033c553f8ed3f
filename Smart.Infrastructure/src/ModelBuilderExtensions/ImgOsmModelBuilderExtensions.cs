/*
 * Maps ImgOsm onto IMG_OSM with a three-part primary key and column names. The image code is given
 * the same numeric(8, 0) type as IMG_COD, but no relationship to IMG is declared here.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ImgOsmModelBuilderExtensions
{
    public static void ConfigureImgOsm(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<ImgOsm>(entity =>
        {
            // Key columns follow the order of the anonymous type, and a repeated triple is
            // rejected by the key.
            entity.HasKey(e => new { e.ImgOsmOsmSerie, e.ImgOsmOsmNum, e.ImgOsmImgCod }).HasName("img_osm_pk");
            entity.ToTable("IMG_OSM");
            entity.Property(e => e.ImgOsmOsmSerie).HasColumnName("IMG_OSM_OSM_SERIE");
            entity.Property(e => e.ImgOsmOsmNum).HasColumnName("IMG_OSM_OSM_NUM");
            entity.Property(e => e.ImgOsmImgCod).HasColumnType("numeric(8, 0)");
            entity.Property(e => e.ImgOsmImgCod).HasColumnName("IMG_OSM_IMG_COD");
        });
    }
}
