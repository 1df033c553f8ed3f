/*
 * Maps RclLocal onto table RCL_LOCAL with no key and one explicitly named column.
 * ConfigureRclLocal forwards to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class RclLocalModelBuilderExtensions
{
    public static void ConfigureRclLocal(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RclLocal>(entity =>
        {
            entity.HasNoKey();

            // Calling ToTable before Property makes no difference, because EF Core applies both to
            // the same entity type in either order.
            entity.ToTable("RCL_LOCAL");
            entity.Property(e => e.RclLcCad).HasColumnName("RCL_LC_CAD");
        });
    }
}
