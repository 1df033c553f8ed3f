/*
 * Maps OdontoPlanoProc onto table ODONTO_PLANO_PROC as a keyless entity with thirteen explicitly
 * named columns. ConfigureOdontoPlanoProc calls Configure with a fixed string. The column names
 * carry no table prefix, so each string is independent of the property name beside it.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class OdontoPlanoProcModelBuilderExtensions
{
    public static void ConfigureOdontoPlanoProc(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<OdontoPlanoProc>(entity =>
        {
            // Because there is no key, identical rows stay as separate objects and nothing read
            // here is tracked.
            entity.HasNoKey();
            // Six _COD columns are bound one per property. EF Core does not combine them into a
            // composite key, because the entity is keyless.
            entity.Property(e => e.OdontoCod).HasColumnName("ODONTO_COD");
            entity.Property(e => e.DenteCod).HasColumnName("DENTE_COD");
            entity.Property(e => e.RaizCod).HasColumnName("RAIZ_COD");
            entity.Property(e => e.ArcadaCod).HasColumnName("ARCADA_COD");
            entity.Property(e => e.HemiarcoCod).HasColumnName("HEMIARCO_COD");
            entity.Property(e => e.SextanteCod).HasColumnName("SEXTANTE_COD");
            entity.Property(e => e.ProcedimentoExterno).HasColumnName("PROCEDIMENTO_EXTERNO");
            // OUTROS and OUTROS_TEXTO are two separate columns mapped to two properties.
            entity.Property(e => e.Outros).HasColumnName("OUTROS");
            entity.Property(e => e.OutrosTexto).HasColumnName("OUTROS_TEXTO");
            entity.Property(e => e.OrcamentoPlano).HasColumnName("ORCAMENTO_PLANO");
            // PROC_DOC_COD, PROC_COD and PLANO_COD are bound separately. Their order here does not
            // affect the model.
            entity.Property(e => e.ProcDocCod).HasColumnName("PROC_DOC_COD");
            entity.Property(e => e.ProcCod).HasColumnName("PROC_COD");
            entity.Property(e => e.PlanoCod).HasColumnName("PLANO_COD");

            entity.ToTable("ODONTO_PLANO_PROC");
        });
    }
}
