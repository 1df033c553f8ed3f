/*
 * Declares Rclcon keyless over table RCLCON and names its RCLCON_CNV_COD and RCLCON_EXM_COD
 * columns. ConfigureRclcon passes "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class RclconModelBuilderExtensions
{
    public static void ConfigureRclcon(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Rclcon>(entity =>
        {
            // Rclcon rows are read untracked and cannot be saved through the context.
            entity.HasNoKey();
            entity.Property(e => e.RclconCnvCod).HasColumnName("RCLCON_CNV_COD");
            entity.Property(e => e.RclconExmCod).HasColumnName("RCLCON_EXM_COD");

            entity.ToTable("RCLCON");
        });
    }
}
