/*
 * Maps the StatusPgtOrc entity onto the STATUS_PGT_ORC table for Entity Framework Core, with a
 * named key and non-Unicode text columns. The ConfigureStatusPgtOrc overloads forward to
 * Configure, which is meant to be called during model building.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class StatusPgtOrcModelBuilderExtensions
{
    public static void ConfigureStatusPgtOrc(this ModelBuilder modelBuilder)
        => Configure(modelBuilder, "image");

    public static void ConfigureStatusPgtOrc(this ModelBuilder modelBuilder, string tipoBinario)
        => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<StatusPgtOrc>(entity =>
        {
            entity.HasKey(e => e.CodStatus).HasName("STATUS_PGT_ORC_PK");

            entity.ToTable("STATUS_PGT_ORC");

            // Unlike the one-character flags below, the key is variable-length text of up to 10
            // characters, with no padding.
            entity.Property(e => e.CodStatus)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("COD_STATUS");

            // This is a one-character, fixed-length flag, and Executavel uses the same shape.
            entity.Property(e => e.Cancela)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CANCELA");

            // Both description columns allow up to 30 non-Unicode characters.
            entity.Property(e => e.DscStatus)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("DSC_STATUS");

            entity.Property(e => e.DscStatusExt)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("DSC_STATUS_EXT");

            entity.Property(e => e.Executavel)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXECUTAVEL");
        });
    }
}
