/*
 * Maps Let onto table LET as a keyless entity with two LET_ columns. ConfigureLet calls Configure
 * with a fixed string.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LetModelBuilderExtensions
{
    public static void ConfigureLet(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Let>(entity =>
        {
            // Without a key these rows can be read but not saved back through the context.
            entity.HasNoKey();
            entity.Property(e => e.LetDescr).HasColumnName("LET_DESCR");
            entity.Property(e => e.LetCod).HasColumnName("LET_COD");

            entity.ToTable("LET");
        });
    }
}
