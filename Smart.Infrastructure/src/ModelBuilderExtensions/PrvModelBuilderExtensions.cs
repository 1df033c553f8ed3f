/*
 * Maps the keyless Prv entity onto table PRV and names its description and number columns.
 * ConfigurePrv calls Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PrvModelBuilderExtensions
{
    public static void ConfigurePrv(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Prv>(entity =>
        {
            // Because there is no key, EF Core cannot find, update or delete a single Prv row
            // through the context.
            entity.HasNoKey();
            entity.Property(e => e.PrvDscr).HasColumnName("PRV_DSCR");
            entity.Property(e => e.PrvNum).HasColumnName("PRV_NUM");

            entity.ToTable("PRV");
        });
    }
}
