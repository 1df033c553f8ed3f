/*
 * Registers SetoresCache as a keyless entity over table SETORES_CACHE without naming any column,
 * so by EF Core convention each property maps to a column of the same name. ConfigureSetoresCache
 * passes "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class SetoresCacheModelBuilderExtensions
{
    public static void ConfigureSetoresCache(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<SetoresCache>(entity =>
        {
            entity.HasNoKey();

            entity.ToTable("SETORES_CACHE");
        });
    }
}
