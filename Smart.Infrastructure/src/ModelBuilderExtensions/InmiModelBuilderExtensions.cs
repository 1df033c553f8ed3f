/*
 * Maps Inmi onto table INMI as a keyless entity with six columns. The columns use the shorter INM_
 * prefix, not the table name. ConfigureInmi forwards to Configure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class InmiModelBuilderExtensions
{
    public static void ConfigureInmi(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Inmi>(entity =>
        {
            entity.HasNoKey();
            // Properties are named InmDvd and InmDvdr, with no Inmi, to mirror the INM_ columns.
            // Renaming a property does not change the column it reads.
            entity.Property(e => e.InmDvdBviCod).HasColumnName("INM_DVD_BVI_COD");
            entity.Property(e => e.InmDvdrBviCod).HasColumnName("INM_DVDR_BVI_COD");
            entity.Property(e => e.InmSitCod).HasColumnName("INM_SIT_COD");
            entity.Property(e => e.InmTipCod).HasColumnName("INM_TIP_COD");
            entity.Property(e => e.InmIni).HasColumnName("INM_INI");
            // Column types are not set here, so the provider infers each one from the CLR type of
            // the property.
            entity.Property(e => e.InmSevImd).HasColumnName("INM_SEV_IMD");

            entity.ToTable("INMI");
        });
    }
}
