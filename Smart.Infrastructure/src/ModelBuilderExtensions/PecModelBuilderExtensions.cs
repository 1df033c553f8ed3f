/*
 * Maps Pec onto table PEC as a keyless entity and ties five properties to their upper-case column
 * names. ConfigurePec is the parameterless entry point and passes "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class PecModelBuilderExtensions
{
    public static void ConfigurePec(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Pec>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.PecObs).HasColumnName("PEC_OBS");
            entity.Property(e => e.PecNum).HasColumnName("PEC_NUM");
            entity.Property(e => e.PecLetExt).HasColumnName("PEC_LET_EXT");
            entity.Property(e => e.PecPacReg).HasColumnName("PEC_PAC_REG");
            // HasColumnName fixes only the name; the column type for PecDth is inferred from the
            // property's CLR type.
            entity.Property(e => e.PecDth).HasColumnName("PEC_DTH");

            entity.ToTable("PEC");
        });
    }
}
