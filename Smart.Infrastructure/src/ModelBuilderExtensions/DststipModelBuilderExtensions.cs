/*
 * Maps Dststip as a keyless EF Core entity over table DSTSTIP, with columns DST_CODIGO and
 * DTP_CODIGO.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class DststipModelBuilderExtensions
{
    public static void ConfigureDststip(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Dststip>(entity =>
        {
            // Keyless, so the rows are read-only to EF and never tracked.
            entity.HasNoKey();
            entity.Property(e => e.DstCodigo).HasColumnName("DST_CODIGO");
            entity.Property(e => e.DtpCodigo).HasColumnName("DTP_CODIGO");

            entity.ToTable("DSTSTIP");
        });
    }
}
