/*
 * Registers Pso as keyless over table PSO and names three of its columns explicitly. ConfigurePso
 * passes "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PsoModelBuilderExtensions
{
    public static void ConfigurePso(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Pso>(entity =>
        {
            entity.HasNoKey();
            // Only the column name is fixed here; the type and nullability still come from each
            // property's CLR type.
            entity.Property(e => e.PsoNum).HasColumnName("PSO_NUM");
            entity.Property(e => e.PsoHspNum).HasColumnName("PSO_HSP_NUM");
            entity.Property(e => e.PsoPacReg).HasColumnName("PSO_PAC_REG");

            entity.ToTable("PSO");
        });
    }
}
