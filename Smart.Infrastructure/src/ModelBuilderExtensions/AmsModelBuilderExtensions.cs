/*
 * Maps the Ams entity onto the AMS table for Entity Framework Core, keyed on three string columns,
 * in one ConfigureAms call made during model building.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Extension methods for configuring Ams entity
/// </summary>
public static class AmsModelBuilderExtensions
{
    /// <summary>
    /// Configure Ams entity
    /// </summary>
    public static void ConfigureAms(this ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Ams>(entity =>
        {
            // A row is unique per type, SMK code and AMO code together. For example, the same
            // AmsSmkCod can pair with several AmsAmoCod values, or the same code can appear under
            // different types.
            entity.HasKey(e => new { e.AmsSmkTipo, e.AmsSmkCod, e.AmsAmoCod }).HasName("ams_pk");

            entity.ToTable("AMS");

            entity.Property(e => e.AmsSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AMS_SMK_TIPO");
            entity.Property(e => e.AmsSmkCod)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("AMS_SMK_COD");
            // This column has the same varchar(16) size as AMO_COD in the Amo mapping, but no
            // relationship to Amo is configured here.
            entity.Property(e => e.AmsAmoCod)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("AMS_AMO_COD");
        });
    }
}
