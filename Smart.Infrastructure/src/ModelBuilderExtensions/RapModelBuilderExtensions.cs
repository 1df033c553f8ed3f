/*
 * Maps Rap to table RAP with no key and names the RAP_TOP_COD and RAP_COD columns. ConfigureRap
 * forwards to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class RapModelBuilderExtensions
{
    public static void ConfigureRap(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Rap>(entity =>
        {
            // The keyless entity supports reads only, so Rap instances are never change-tracked.
            entity.HasNoKey();
            entity.Property(e => e.RapTopCod).HasColumnName("RAP_TOP_COD");
            entity.Property(e => e.RapCod).HasColumnName("RAP_COD");

            entity.ToTable("RAP");
        });
    }
}
