/*
 * Maps Exstt onto table EXSTT as a keyless entity with two explicitly named columns.
 * ConfigureExstt forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExsttModelBuilderExtensions
{
    public static void ConfigureExstt(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Exstt>(entity =>
        {
            // Keyless entities can be queried through the context but cannot be added, updated or
            // removed through SaveChanges.
            entity.HasNoKey();
            entity.Property(e => e.ExsttNome).HasColumnName("EXSTT_NOME");
            entity.Property(e => e.ExsttCod).HasColumnName("EXSTT_COD");

            entity.ToTable("EXSTT");
        });
    }
}
