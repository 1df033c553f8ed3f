/*
 * Maps the Mmu entity to table mmu with a three-part key named pk_mmu, explicit column names, and
 * fixed-width non-Unicode char types for MmuTip and MmuCod.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class MmuModelBuilderExtensions
{
    public static void ConfigureMmu(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Mmu>(entity =>
        {
            // There is no IsClustered call, so the key keeps the provider default, and the three
            // columns together must be unique.
            entity.HasKey(e => new { e.MmuPsvCod, e.MmuTip, e.MmuCod }).HasName("pk_mmu");
            entity.Property(e => e.MmuTot).HasColumnName("MMU_TOT");

            entity.ToTable("mmu");

            entity.Property(e => e.MmuPsvCod).HasColumnName("mmu_psv_cod");
            entity.Property(e => e.MmuTip).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("mmu_tip");
            entity.Property(e => e.MmuCod).HasMaxLength(8).IsUnicode(false).IsFixedLength().HasColumnName("mmu_cod");
            entity.Property(e => e.MmuOrdem).HasColumnName("mmu_ordem");
        });
    }
}
