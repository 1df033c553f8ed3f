/*
 * Maps PacienteEnfermDiag onto table PACIENTE_ENFERM_DIAG as a keyless entity with fourteen
 * columns. Every column uses the PEGDIAG_ prefix, not the table name, so no column name can be
 * derived from the table. ConfigurePacienteEnfermDiag calls Configure with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PacienteEnfermDiagModelBuilderExtensions
{
    public static void ConfigurePacienteEnfermDiag(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<PacienteEnfermDiag>(entity =>
        {
            // Keyless, so the context can only read these rows, and each read yields untracked
            // objects.
            entity.HasNoKey();
            entity.Property(e => e.PegdiagTipo).HasColumnName("PEGDIAG_TIPO");
            entity.Property(e => e.PegdiagDescricao).HasColumnName("PEGDIAG_DESCRICAO");
            entity.Property(e => e.PegdiagResp).HasColumnName("PEGDIAG_RESP");
            entity.Property(e => e.PegdiagStatus).HasColumnName("PEGDIAG_STATUS");
            // The RESOLVIDO_ and INTERR_ columns are separate groups, each mapped one column per
            // property. Nothing in this mapping links them.
            entity.Property(e => e.PegdiagResolvidoTipo).HasColumnName("PEGDIAG_RESOLVIDO_TIPO");
            entity.Property(e => e.PegdiagResolvidoJust).HasColumnName("PEGDIAG_RESOLVIDO_JUST");
            entity.Property(e => e.PegdiagInterrDtHora).HasColumnName("PEGDIAG_INTERR_DT_HORA");
            entity.Property(e => e.PegdiagInterrUsu).HasColumnName("PEGDIAG_INTERR_USU");
            entity.Property(e => e.PegdiagInterrMotivo).HasColumnName("PEGDIAG_INTERR_MOTIVO");
            entity.Property(e => e.PegdiagInterrJust).HasColumnName("PEGDIAG_INTERR_JUST");
            // PEGDIAG_DEL_LOGICA is an ordinary mapped column. No query filter is attached here,
            // so queries return rows whatever value it holds.
            entity.Property(e => e.PegdiagDelLogica).HasColumnName("PEGDIAG_DEL_LOGICA");
            entity.Property(e => e.PegdiagNum).HasColumnName("PEGDIAG_NUM");
            // PEGDIAG_PAC and PEGDIAG_HSP are plain columns. The entity is keyless, so no
            // relationship or foreign key is configured on them.
            entity.Property(e => e.PegdiagPac).HasColumnName("PEGDIAG_PAC");
            entity.Property(e => e.PegdiagHsp).HasColumnName("PEGDIAG_HSP");

            entity.ToTable("PACIENTE_ENFERM_DIAG");
        });
    }
}
