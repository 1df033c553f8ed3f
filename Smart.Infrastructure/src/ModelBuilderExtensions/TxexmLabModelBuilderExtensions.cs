/*
 * Maps the keyless TxexmLab entity to table TXEXM_LAB and names its description and code columns.
 * ConfigureTxexmLab calls Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class TxexmLabModelBuilderExtensions
{
    public static void ConfigureTxexmLab(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<TxexmLab>(entity =>
        {
            // The entity has no key, so its rows are only read and never tracked.
            entity.HasNoKey();
            entity.Property(e => e.TxexmLabDescr).HasColumnName("TXEXM_LAB_DESCR");
            entity.Property(e => e.TxexmLabCod).HasColumnName("TXEXM_LAB_COD");

            entity.ToTable("TXEXM_LAB");
        });
    }
}
