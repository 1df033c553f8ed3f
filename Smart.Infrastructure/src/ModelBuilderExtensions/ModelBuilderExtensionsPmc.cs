/*
 * Maps four keyless entity types onto lowercase tables of the same names, with one column per
 * property, when ConfigureOncoHistorical is run on a ModelBuilder. Each type calls HasNoKey, so EF
 * Core can read these rows in queries but never tracks them, and SaveChanges cannot insert, update
 * or delete them.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ModelBuilderExtensionsPmc {
    public static void ConfigureOncoHistorical(this ModelBuilder modelBuilder) {
        modelBuilder.Entity<Domain.Entities.Cap>(entity => {
            entity.ToTable("cap");

            // Without a key EF Core treats Cap as read-only query data and does no identity
            // resolution, so two rows with the same cap_num come back as separate objects.
            entity.HasNoKey();

            entity.Property(e => e.CapNum).HasColumnName("cap_num");
            entity.Property(e => e.CapPacReg).HasColumnName("cap_pac_reg");
            entity.Property(e => e.CapDthrIni).HasColumnName("cap_dthr_ini");
        });

        modelBuilder.Entity<Domain.Entities.Fcp>(entity => {
            entity.ToTable("fcp");

            entity.HasNoKey();

            entity.Property(e => e.FcpNum).HasColumnName("fcp_num");
            entity.Property(e => e.FcpPacReg).HasColumnName("fcp_pac_reg");
            // No relationship is declared between these types here, so columns such as fcp_cap_num
            // and pmc_fcp_num only hold values, and joins must be written in the queries
            // themselves.
            entity.Property(e => e.FcpCapNum).HasColumnName("fcp_cap_num");
        });

        modelBuilder.Entity<Domain.Entities.Pmc>(entity => {
            entity.ToTable("pmc");

            entity.HasNoKey();

            entity.Property(e => e.PmcNum).HasColumnName("pmc_num");
            entity.Property(e => e.PmcPacReg).HasColumnName("pmc_pac_reg");
            entity.Property(e => e.PmcFcpNum).HasColumnName("pmc_fcp_num");
            entity.Property(e => e.PmcCapNum).HasColumnName("pmc_cap_num");
            entity.Property(e => e.PmcTipo).HasColumnName("pmc_tipo");
            entity.Property(e => e.PmcDose).HasColumnName("pmc_dose");
            entity.Property(e => e.PmcBviCod).HasColumnName("pmc_bvi_cod");
            entity.Property(e => e.PmcBulMed).HasColumnName("pmc_bul_med");
            entity.Property(e => e.PmcAdpCod).HasColumnName("pmc_adp_cod");
        });

        modelBuilder.Entity<Domain.Entities.TapSev>(entity => {
            entity.ToTable("tap_sev");

            entity.HasNoKey();

            entity.Property(e => e.TapSevTipo).HasColumnName("tap_sev_tipo");
            entity.Property(e => e.TapSevTapCod).HasColumnName("tap_sev_tap_cod");
            entity.Property(e => e.TapSevAcao).HasColumnName("tap_sev_acao");
        });
    }
}
