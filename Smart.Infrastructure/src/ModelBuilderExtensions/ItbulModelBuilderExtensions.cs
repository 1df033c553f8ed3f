/*
 * Maps Itbul onto table ITBUL as a keyless entity with seven columns whose prefixes differ:
 * ITBUL_, PAT_, ITAP_, BUL_ and a bare BUL. ConfigureItbul forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ItbulModelBuilderExtensions
{
    public static void ConfigureItbul(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Itbul>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.ItbulDoseAplicada).HasColumnName("ITBUL_DOSE_APLICADA");
            entity.Property(e => e.PatCod).HasColumnName("PAT_COD");
            // Property Bul binds to a column named exactly BUL, with no suffix.
            entity.Property(e => e.Bul).HasColumnName("BUL");
            entity.Property(e => e.ItapPacReg).HasColumnName("ITAP_PAC_REG");
            entity.Property(e => e.ItapHspNum).HasColumnName("ITAP_HSP_NUM");
            // Two separate columns, BUL_DTHR_ENVIO and BUL_DTHR_ENVIO_LOCAL, are mapped to two
            // properties. Neither is computed from the other here.
            entity.Property(e => e.BulDthrEnvio).HasColumnName("BUL_DTHR_ENVIO");
            entity.Property(e => e.BulDthrEnvioLocal).HasColumnName("BUL_DTHR_ENVIO_LOCAL");

            entity.ToTable("ITBUL");
        });
    }
}
