/*
 * Maps the Exf entity to the EXF table with a composite key of EXF_PSV_COD and EXF_EXM_COD. Both
 * ConfigureExf overloads forward to Configure, and the parameterless one passes "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExfModelBuilderExtensions
{
    public static void ConfigureExf(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureExf(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Exf>(entity =>
        {
            // Each pair of codes may appear only once, while either code on its own can repeat
            // across rows.
            entity.HasKey(e => new { e.ExfPsvCod, e.ExfExmCod }).HasName("exf_pk");

            entity.ToTable("EXF");

            entity.Property(e => e.ExfPsvCod).HasColumnName("EXF_PSV_COD");
            // numeric(6, 0) holds whole numbers of up to six digits, so 999999 fits but 1000000
            // does not.
            entity.Property(e => e.ExfExmCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("EXF_EXM_COD");
        });
    }
}
