/*
 * Maps the keyless ProcedimentosTipo entity to table PROCEDIMENTOS_TIPO and gives explicit names
 * to its acronym and code columns. ConfigureProcedimentosTipo passes "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ProcedimentosTipoModelBuilderExtensions
{
    public static void ConfigureProcedimentosTipo(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ProcedimentosTipo>(entity =>
        {
            // With no key there is no identity resolution, so two equal rows come back as two
            // separate objects.
            entity.HasNoKey();
            entity.Property(e => e.ProcedTipoSigla).HasColumnName("PROCED_TIPO_SIGLA");
            entity.Property(e => e.ProcedTipoCod).HasColumnName("PROCED_TIPO_COD");

            entity.ToTable("PROCEDIMENTOS_TIPO");
        });
    }
}
