/*
 * Declares Procedimento as keyless over table PROCEDIMENTO and names the TPR_PROC_COD and PROC_COD
 * columns. ConfigureProcedimento forwards to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ProcedimentoModelBuilderExtensions
{
    public static void ConfigureProcedimento(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Procedimento>(entity =>
        {
            entity.HasNoKey();
            // TPR_PROC_COD is also a column of the TipoProcedimento mapping, but no relationship
            // between the two is configured here.
            entity.Property(e => e.TprProcCod).HasColumnName("TPR_PROC_COD");
            entity.Property(e => e.ProcCod).HasColumnName("PROC_COD");

            entity.ToTable("PROCEDIMENTO");
        });
    }
}
