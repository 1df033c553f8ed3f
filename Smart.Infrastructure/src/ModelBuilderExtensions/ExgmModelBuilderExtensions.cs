/*
 * Registers Exgm as a keyless entity on table EXGM with one explicitly named column. ConfigureExgm
 * is the shorthand that calls Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExgmModelBuilderExtensions
{
    public static void ConfigureExgm(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Exgm>(entity =>
        {
            entity.HasNoKey();
            // Any other property of Exgm keeps the conventional column name, which is the
            // property's own name, unless it is configured elsewhere.
            entity.Property(e => e.ExgmCod).HasColumnName("EXGM_COD");

            entity.ToTable("EXGM");
        });
    }
}
