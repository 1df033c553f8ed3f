/*
 * Maps ResLab onto table RES_LAB without a key and names five of its columns. ConfigureResLab
 * passes "image" to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ResLabModelBuilderExtensions
{
    public static void ConfigureResLab(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<ResLab>(entity =>
        {
            entity.HasNoKey();
            // EF Core puts these column names into the generated SQL exactly as written, so they
            // must match the way the RES_LAB table spells them.
            entity.Property(e => e.ResLabDthrVal).HasColumnName("RES_LAB_DTHR_VAL");
            entity.Property(e => e.ResLabUsrVal).HasColumnName("RES_LAB_USR_VAL");
            entity.Property(e => e.ResLabTrxCod).HasColumnName("RES_LAB_TRX_COD");
            entity.Property(e => e.ResLabPacReg).HasColumnName("RES_LAB_PAC_REG");
            entity.Property(e => e.ResLabDthrColeta).HasColumnName("RES_LAB_DTHR_COLETA");

            entity.ToTable("RES_LAB");
        });
    }
}
