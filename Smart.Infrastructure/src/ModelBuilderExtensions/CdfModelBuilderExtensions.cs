/*
 * Maps the Cdf entity onto the CDF table for Entity Framework Core. ConfigureCdf forwards to
 * Configure, defaulting tipoBinario to "image", which declares a three-part key and the three
 * column mappings.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CdfModelBuilderExtensions
{
    public static void ConfigureCdf(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureCdf(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cdf>(entity =>
        {
            // A row is identified by all three columns together, so one CDF_PSV_COD may repeat
            // with a different CDF_CID_COD or CDF_CID_TIP.
            entity.HasKey(e => new { e.CdfPsvCod, e.CdfCidCod, e.CdfCidTip })
                .HasName("cdf_pk");

            entity.ToTable("CDF");

            entity.Property(e => e.CdfPsvCod).HasColumnName("CDF_PSV_COD");
            entity.Property(e => e.CdfCidCod).HasColumnName("CDF_CID_COD").HasMaxLength(8).IsFixedLength().IsUnicode(false);
            entity.Property(e => e.CdfCidTip).HasColumnName("CDF_CID_TIP").HasMaxLength(1).IsFixedLength().IsUnicode(false);
        });
    }
}
