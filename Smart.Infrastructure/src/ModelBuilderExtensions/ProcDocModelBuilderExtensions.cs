/*
 * Maps the keyless ProcDoc entity to table PROC_DOC and names its two columns explicitly.
 * ConfigureProcDoc applies it by passing "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ProcDocModelBuilderExtensions
{
    public static void ConfigureProcDoc(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ProcDoc>(entity =>
        {
            // Because the entity is keyless, ProcDoc rows come back untracked and cannot be
            // written through the context.
            entity.HasNoKey();
            entity.Property(e => e.ProcDocDescr).HasColumnName("PROC_DOC_DESCR");
            entity.Property(e => e.ProcDocCod).HasColumnName("PROC_DOC_COD");

            entity.ToTable("PROC_DOC");
        });
    }
}
