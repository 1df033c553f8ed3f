/*
 * Maps Lau onto table LAU as a keyless entity with four LAU_-prefixed columns. ConfigureLau
 * forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LauModelBuilderExtensions
{
    public static void ConfigureLau(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Lau>(entity =>
        {
            entity.HasNoKey();
            // LAU_USR_NOME and LAU_USR_LOGIN are two distinct columns, each bound to its own
            // property.
            entity.Property(e => e.LauUsrNome).HasColumnName("LAU_USR_NOME");
            entity.Property(e => e.LauUsrLogin).HasColumnName("LAU_USR_LOGIN");
            entity.Property(e => e.LauObm).HasColumnName("LAU_OBM");
            entity.Property(e => e.LauObs).HasColumnName("LAU_OBS");

            entity.ToTable("LAU");
        });
    }
}
