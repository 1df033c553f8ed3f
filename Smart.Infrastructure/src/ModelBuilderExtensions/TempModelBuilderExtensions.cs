/*
 * Maps the keyless Temp entity onto table TEMP and names four columns explicitly. ConfigureTemp
 * passes "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class TempModelBuilderExtensions
{
    public static void ConfigureTemp(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Temp>(entity =>
        {
            // Being keyless, Temp rows are read-only through the context, and equal rows come back
            // as separate instances.
            entity.HasNoKey();
            entity.Property(e => e.TemTemDscCod).HasColumnName("TEM_TEM_DSC_COD");
            entity.Property(e => e.TemDscr).HasColumnName("TEM_DSCR");
            entity.Property(e => e.TemLet).HasColumnName("TEM_LET");
            entity.Property(e => e.TemNum).HasColumnName("TEM_NUM");

            entity.ToTable("TEMP");
        });
    }
}
