/*
 * Maps Ina onto table INA as a keyless entity with five INA_-prefixed columns. ConfigureIna calls
 * Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class InaModelBuilderExtensions
{
    public static void ConfigureIna(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ina>(entity =>
        {
            entity.HasNoKey();
            // The column names INA_DSAIDA and INA_DENTRADA have no underscore after the D, while
            // the property names split it, so the strings cannot be generated from the property
            // names.
            entity.Property(e => e.InaDSaida).HasColumnName("INA_DSAIDA");
            entity.Property(e => e.InaNum).HasColumnName("INA_NUM");
            entity.Property(e => e.InaPrvNum).HasColumnName("INA_PRV_NUM");
            entity.Property(e => e.InaPacReg).HasColumnName("INA_PAC_REG");
            entity.Property(e => e.InaDEntrada).HasColumnName("INA_DENTRADA");

            entity.ToTable("INA");
        });
    }
}
