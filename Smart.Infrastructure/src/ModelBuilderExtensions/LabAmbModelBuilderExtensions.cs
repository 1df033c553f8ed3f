/*
 * Maps LabAmb onto table LAB_AMB as a keyless entity with two LAB_AMB_ columns. ConfigureLabAmb
 * calls Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LabAmbModelBuilderExtensions
{
    public static void ConfigureLabAmb(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<LabAmb>(entity =>
        {
            // Keyless, so instances read from LAB_AMB are untracked, and SaveChanges does not
            // persist changes to them.
            entity.HasNoKey();
            entity.Property(e => e.LabAmbUrl).HasColumnName("LAB_AMB_URL");
            entity.Property(e => e.LabAmbPsvCod).HasColumnName("LAB_AMB_PSV_COD");

            entity.ToTable("LAB_AMB");
        });
    }
}
