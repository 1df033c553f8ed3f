/*
 * Maps ExmSub onto table EXM_SUB as a keyless entity with one named column. ConfigureExmSub
 * forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExmSubModelBuilderExtensions
{
    public static void ConfigureExmSub(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ExmSub>(entity =>
        {
            entity.HasNoKey();
            // The column string must match the database exactly. A mismatch only shows when a
            // query runs, as an invalid-column error from the server.
            entity.Property(e => e.ExmSCod).HasColumnName("EXM_SCOD");

            entity.ToTable("EXM_SUB");
        });
    }
}
