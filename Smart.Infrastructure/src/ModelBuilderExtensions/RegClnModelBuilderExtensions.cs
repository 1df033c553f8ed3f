/*
 * Maps RegCln to table REG_CLN as a keyless entity with thirteen explicitly named columns.
 * ConfigureRegCln forwards to Configure with "image".
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class RegClnModelBuilderExtensions
{
    public static void ConfigureRegCln(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<RegCln>(entity =>
        {
            // With no key, RegCln rows are not tracked, so several rows with equal values come
            // back as distinct instances.
            entity.HasNoKey();
            entity.Property(e => e.RclDthrFim).HasColumnName("RCL_DTHR_FIM");
            entity.Property(e => e.RclLogin).HasColumnName("RCL_LOGIN");
            entity.Property(e => e.RclInt).HasColumnName("RCL_INT");
            // EF Core converts RCL_INT, RCL_DOUBLE, RCL_DATE and RCL_TEXT each into its own
            // property's CLR type, so every property type must be compatible with its column's
            // type or reading fails.
            entity.Property(e => e.RclDouble).HasColumnName("RCL_DOUBLE");
            entity.Property(e => e.RclDate).HasColumnName("RCL_DATE");
            entity.Property(e => e.RclText).HasColumnName("RCL_TEXT");
            entity.Property(e => e.RclUsrLogin).HasColumnName("RCL_USR_LOGIN");
            entity.Property(e => e.RclObm).HasColumnName("RCL_OBM");
            entity.Property(e => e.RclObs).HasColumnName("RCL_OBS");
            entity.Property(e => e.RclDscCod).HasColumnName("RCL_DSC_COD");
            entity.Property(e => e.RclAtrNum).HasColumnName("RCL_ATR_NUM");
            entity.Property(e => e.RclPacReg).HasColumnName("RCL_PAC_REG");
            entity.Property(e => e.RclDth).HasColumnName("RCL_DTH");

            entity.ToTable("REG_CLN");
        });
    }
}
