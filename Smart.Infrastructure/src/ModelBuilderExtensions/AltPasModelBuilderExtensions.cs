/*
 * Maps AltPas as a keyless EF Core entity over table ALT_PAS, with the two columns ALT_PAS_DTH and
 * ALT_PAS_IID.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class AltPasModelBuilderExtensions
{
    public static void ConfigureAltPas(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<AltPas>(entity =>
        {
            // With no key, EF returns these rows untracked and cannot save changes to them.
            entity.HasNoKey();
            entity.Property(e => e.AltPasDth).HasColumnName("ALT_PAS_DTH");
            entity.Property(e => e.AltPasIId).HasColumnName("ALT_PAS_IID");

            entity.ToTable("ALT_PAS");
        });
    }
}
