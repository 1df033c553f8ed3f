/*
 * Maps the LbtEnv entity onto the LBT_ENV table in an Entity Framework Core model. Both
 * ConfigureLbtEnv overloads forward to Configure, and the parameterless one supplies "image", so
 * the mapping can be registered with or without naming a binary type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class LbtEnvModelBuilderExtensions
{
    public static void ConfigureLbtEnv(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureLbtEnv(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<LbtEnv>(entity =>
        {
            entity.HasKey(e => e.LbtEnvId).HasName("LBT_ENV_PK");

            entity.ToTable("LBT_ENV");

            // ValueGeneratedNever stops EF Core from creating key values, so each new row needs
            // LbtEnvId set before SaveChanges.
            entity.Property(e => e.LbtEnvId)
                .ValueGeneratedNever()
                .HasColumnName("LBT_ENV_ID");

            entity.Property(e => e.LbtEnvDthr)
                .HasColumnType("datetime")
                .HasColumnName("LBT_ENV_DTHR");

            entity.Property(e => e.LbtEnvLbtId).HasColumnName("LBT_ENV_LBT_ID");

            // Fixed length plus non-Unicode gives char(100), so shorter log text is stored padded
            // with spaces to 100 characters.
            entity.Property(e => e.LbtEnvLog)
                .HasMaxLength(100)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("LBT_ENV_LOG");

            entity.Property(e => e.LbtEnvPacReg).HasColumnName("LBT_ENV_PAC_REG");
        });
    }
}
