/*
 * Maps the Amo entity onto the AMO table for Entity Framework Core, with a single string key and
 * two varchar(100) columns, all in one ConfigureAmo call made during model building.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Extension methods for configuring Amo entity
/// </summary>
public static class AmoModelBuilderExtensions
{
    /// <summary>
    /// Configure Amo entity
    /// </summary>
    public static void ConfigureAmo(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Amo>(entity =>
        {
            // The key is AmoCod alone, so each code can appear at most once. The database
            // constraint is named amo_pk.
            entity.HasKey(e => e.AmoCod).HasName("amo_pk");

            entity.ToTable("AMO");

            // This column is varchar(16) and not fixed length, so codes are stored without
            // padding.
            entity.Property(e => e.AmoCod)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("AMO_COD");
            entity.Property(e => e.AmoQlfRot)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("AMO_QLF_ROT");
            entity.Property(e => e.AmoCodExterno)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("AMO_COD_EXTERNO");
        });
    }
}
