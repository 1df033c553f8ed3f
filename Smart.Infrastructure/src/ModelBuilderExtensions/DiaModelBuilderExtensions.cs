/*
 * Maps Dia as a keyless EF Core entity over table DIA, with seven columns: PEV_EXT, PEV_NUM, LET,
 * NUM, CID_COD, PAC_REG and DTH, each named explicitly.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class DiaModelBuilderExtensions
{
    public static void ConfigureDia(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Dia>(entity =>
        {
            // No key is set, so EF returns rows untracked and never inserts, updates or deletes
            // them.
            entity.HasNoKey();
            entity.Property(e => e.DiaPevExt).HasColumnName("DIA_PEV_EXT");
            entity.Property(e => e.DiaPevNum).HasColumnName("DIA_PEV_NUM");
            entity.Property(e => e.DiaLet).HasColumnName("DIA_LET");
            entity.Property(e => e.DiaNum).HasColumnName("DIA_NUM");
            // Each property is tied to its column by name only, so renaming a property leaves the
            // column unchanged.
            entity.Property(e => e.DiaCidCod).HasColumnName("DIA_CID_COD");
            entity.Property(e => e.DiaPacReg).HasColumnName("DIA_PAC_REG");
            entity.Property(e => e.DiaDth).HasColumnName("DIA_DTH");

            entity.ToTable("DIA");
        });
    }
}
