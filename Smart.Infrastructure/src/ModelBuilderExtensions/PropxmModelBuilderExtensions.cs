/*
 * Maps Propxm to table PROPXM as a keyless entity whose only explicitly named column is
 * PDT_APM_COD. ConfigurePropxm forwards to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PropxmModelBuilderExtensions
{
    public static void ConfigurePropxm(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Propxm>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.PdtApmCod).HasColumnName("PDT_APM_COD");

            entity.ToTable("PROPXM");
        });
    }
}
