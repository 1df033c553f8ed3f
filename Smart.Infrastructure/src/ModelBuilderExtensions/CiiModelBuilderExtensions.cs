/*
 * Maps Cii as a keyless entity over table CII, with the properties CirDescr and CirCod.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class CiiModelBuilderExtensions
{
    public static void ConfigureCii(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Cii>(entity =>
        {
            entity.HasNoKey();
            entity.Property(e => e.CirDescr).HasColumnName("CIR_DESCR");
            // The columns use the CIR_ prefix while the table is CII, so both names must be kept
            // as written.
            entity.Property(e => e.CirCod).HasColumnName("CIR_COD");

            entity.ToTable("CII");
        });
    }
}
