/*
 * Maps Tipcod to table TIPCOD with no key and names the TIP_CODIGO and TIP_COD columns.
 * ConfigureTipcod forwards to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class TipcodModelBuilderExtensions
{
    public static void ConfigureTipcod(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Tipcod>(entity =>
        {
            entity.HasNoKey();
            // TipCodigo and TipCod map to two different columns, so swapping the two lambdas would
            // silently exchange their values.
            entity.Property(e => e.TipCodigo).HasColumnName("TIP_CODIGO");
            entity.Property(e => e.TipCod).HasColumnName("TIP_COD");

            entity.ToTable("TIPCOD");
        });
    }
}
