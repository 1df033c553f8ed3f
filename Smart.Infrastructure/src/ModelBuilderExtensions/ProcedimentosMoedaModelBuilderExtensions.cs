/*
 * Maps ProcedimentosMoeda to table PROCEDIMENTOS_MOEDA without a key and names four of its
 * columns. ConfigureProcedimentosMoeda calls Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ProcedimentosMoedaModelBuilderExtensions
{
    public static void ConfigureProcedimentosMoeda(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ProcedimentosMoeda>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.ProcMoeDescr).HasColumnName("PROC_MOE_DESCR");
            entity.Property(e => e.ProcMoePreco).HasColumnName("PROC_MOE_PRECO");
            entity.Property(e => e.ProcMoeStatus).HasColumnName("PROC_MOE_STATUS");
            // PROC_COD also appears in the Procedimento mapping, but EF Core knows no link between
            // the two entities, so any join on this value must be stated explicitly in the query.
            entity.Property(e => e.ProcCod).HasColumnName("PROC_COD");

            entity.ToTable("PROCEDIMENTOS_MOEDA");
        });
    }
}
