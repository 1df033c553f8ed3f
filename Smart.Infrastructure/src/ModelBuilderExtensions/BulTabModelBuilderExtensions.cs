/*
 * Maps BulTab as a keyless EF Core entity over table BUL_TAB, with the columns BUL_PLU and
 * BUL_COD.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class BulTabModelBuilderExtensions
{
    public static void ConfigureBulTab(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<BulTab>(entity =>
        {
            // With no key, EF reads these rows without tracking and cannot write them.
            entity.HasNoKey();
            entity.Property(e => e.BulPlu).HasColumnName("BUL_PLU");
            entity.Property(e => e.BulCod).HasColumnName("BUL_COD");

            entity.ToTable("BUL_TAB");
        });
    }
}
