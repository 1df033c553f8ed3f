/*
 * Maps the keyless RclLib entity to table RCL_LIB and gives explicit names to seven of its
 * columns. ConfigureRclLib calls Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class RclLibModelBuilderExtensions
{
    public static void ConfigureRclLib(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RclLib>(entity =>
        {
            // Without a key, the entity serves only for reads: EF Core does not track RclLib
            // instances, so changes made to them are not saved.
            entity.HasNoKey();
            entity.Property(e => e.RclLibRcl).HasColumnName("RCL_LIB_RCL");
            entity.Property(e => e.RclLibOsmSerie).HasColumnName("RCL_LIB_OSM_SERIE");
            entity.Property(e => e.RclLibOsm).HasColumnName("RCL_LIB_OSM");
            entity.Property(e => e.RclLibPac).HasColumnName("RCL_LIB_PAC");
            entity.Property(e => e.RclLibTpCod).HasColumnName("RCL_LIB_TP_COD");
            entity.Property(e => e.RclLibDthr).HasColumnName("RCL_LIB_DTHR");
            entity.Property(e => e.RclLibUsr).HasColumnName("RCL_LIB_USR");

            entity.ToTable("RCL_LIB");
        });
    }
}
