/*
 * Registers Exag with EF Core as a keyless, query-only type on table EXAG, binding three
 * properties to upper-case column names. ConfigureExag only forwards to Configure with a fixed
 * string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExagModelBuilderExtensions
{
    public static void ConfigureExag(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Exag>(entity =>
        {
            // With no key, EF Core does not track these rows, and SaveChanges cannot insert,
            // update or delete them.
            entity.HasNoKey();
            entity.Property(e => e.ExagStr).HasColumnName("EXAG_STR");
            entity.Property(e => e.ExagGrupCod).HasColumnName("EXAG_GRUP_COD");
            entity.Property(e => e.ExagCod).HasColumnName("EXAG_COD");

            entity.ToTable("EXAG");
        });
    }
}
