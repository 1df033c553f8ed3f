/*
 * Declares TipoProcedimento keyless over table TIPO_PROCEDIMENTO and names its description and
 * code columns. ConfigureTipoProcedimento passes "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class TipoProcedimentoModelBuilderExtensions
{
    public static void ConfigureTipoProcedimento(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<TipoProcedimento>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.TprProcDescr).HasColumnName("TPR_PROC_DESCR");
            // TPR_PROC_COD matches the column that Procedimento maps, but the model has no
            // relationship between them, so a join must state it in the query.
            entity.Property(e => e.TprProcCod).HasColumnName("TPR_PROC_COD");

            entity.ToTable("TIPO_PROCEDIMENTO");
        });
    }
}
