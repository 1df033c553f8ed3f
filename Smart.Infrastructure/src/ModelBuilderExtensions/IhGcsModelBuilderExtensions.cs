/*
 * Maps IhGcs onto the IH_GCS table for Entity Framework Core. Both ConfigureIhGcs overloads funnel
 * into Configure, which sets a key of IhGcsPacReg, IhGcsHspNum and IhGcsDthrReg and gives every
 * property its column name.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class IhGcsModelBuilderExtensions
{
    /// <summary>
    /// Passes "image" through to Configure unchanged.
    /// </summary>
    public static void ConfigureIhGcs(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");
    
    public static void ConfigureIhGcs(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<IhGcs>(entity =>
        {
            // Because the timestamp is part of the key, two rows with the same IhGcsPacReg and
            // IhGcsHspNum are told apart only by IhGcsDthrReg.
            entity.HasKey(e => new { e.IhGcsPacReg, e.IhGcsHspNum, e.IhGcsDthrReg }).HasName("ih_gcs_pk");

            entity.ToTable("IH_GCS");

            entity.Property(e => e.IhGcsPacReg).HasColumnName("IH_GCS_PAC_REG");
            entity.Property(e => e.IhGcsHspNum).HasColumnName("IH_GCS_HSP_NUM");
            // SQL Server datetime rounds to .000, .003 or .007 seconds. Two timestamps a
            // millisecond apart can therefore store as the same key value and be rejected as
            // duplicates.
            entity.Property(e => e.IhGcsDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("IH_GCS_DTHR_REG");
            // A null value at insert lets the database default "N" fill the column.
            entity.Property(e => e.IhGcsDelLogica)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("IH_GCS_DEL_LOGICA");
            entity.Property(e => e.IhGcsMotora).HasColumnName("IH_GCS_MOTORA");
            entity.Property(e => e.IhGcsObs)
                .IsUnicode(false)
                .HasMaxLength(255)
                .HasColumnName("IH_GCS_OBS");
            entity.Property(e => e.IhGcsOcular).HasColumnName("IH_GCS_OCULAR");
            // This maps to char(10), so a seven-letter login reads back with three trailing
            // spaces.
            entity.Property(e => e.IhGcsUsrLoginReg)
                .IsUnicode(false)
                .IsFixedLength(true)
                .HasMaxLength(10)
                .HasColumnName("IH_GCS_USR_LOGIN_REG");
            entity.Property(e => e.IhGcsVerbal).HasColumnName("IH_GCS_VERBAL");
        });
    }
}
