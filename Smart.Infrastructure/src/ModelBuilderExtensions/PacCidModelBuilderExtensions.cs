/*
 * Maps PacCid onto table PAC_CID as a keyless entity with two columns, CID_CODIGO and PAC_REG.
 * ConfigurePacCid forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PacCidModelBuilderExtensions
{
    public static void ConfigurePacCid(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<PacCid>(entity =>
        {
            // Without a key, the same pair of values appearing twice comes back as two separate
            // objects.
            entity.HasNoKey();
            entity.Property(e => e.CidCodigo).HasColumnName("CID_CODIGO");
            entity.Property(e => e.PacReg).HasColumnName("PAC_REG");

            entity.ToTable("PAC_CID");
        });
    }
}
