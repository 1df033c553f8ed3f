/*
 * Maps the Ald entity onto the ALD table for Entity Framework Core, with a four-column composite
 * primary key, an index on the timestamp and explicit column names, SQL types and lengths. Both
 * ConfigureAld overloads forward to Configure, which registers the whole mapping in one
 * modelBuilder.Entity<Ald> call, so it has to run while the model is being built, before the
 * context is first used.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Extension methods for configuring Ald entity
/// </summary>
public static class AldModelBuilderExtensions
{
    /// <summary>
    /// Configure Ald entity
    /// </summary>
    public static void ConfigureAld(this ModelBuilder modelBuilder)
    {
        // The parameterless form passes "image" as the binary type and then follows the same path
        // as the overload below.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configure Ald entity
    /// </summary>
    public static void ConfigureAld(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configure Ald entity
    /// </summary>    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Ald>(entity =>
        {
            // A row is identified only by all four values together. For example, two rows with the
            // same series, order number and SMM number but timestamps one second apart are
            // separate rows. The database constraint is named ald_pk.
            entity.HasKey(e => new { e.AldOsmSerie, e.AldOsmNum, e.AldSmmNum, e.AldDthr }).HasName("ald_pk");

            entity.ToTable("ALD");

            // This index covers the timestamp alone, so date-range queries can use it without the
            // first three key columns. It is not declared unique.
            entity.HasIndex(e => e.AldDthr, "ald_dthr_idx");

            entity.Property(e => e.AldOsmSerie)
                .HasColumnName("ALD_OSM_SERIE");
            entity.Property(e => e.AldOsmNum)
                .HasColumnName("ALD_OSM_NUM");
            entity.Property(e => e.AldSmmNum)
                .HasColumnName("ALD_SMM_NUM");
            entity.Property(e => e.AldDthr)
                .HasColumnType("datetime")
                .HasColumnName("ALD_DTHR");
            entity.Property(e => e.AldDtColPrev)
                .HasColumnType("datetime")
                .HasColumnName("ALD_DT_COL_PREV");
            entity.Property(e => e.AldGrSesId)
                .HasColumnName("ALD_GR_SES_ID");
            // Maps to a one-character, fixed-length, non-Unicode column. When an insert leaves the
            // property null, Entity Framework omits it and the database supplies "N".
            entity.Property(e => e.AldIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("ALD_IND_VERAO");
            entity.Property(e => e.AldInfoLibAuto)
                .HasColumnType("text")
                .HasColumnName("ALD_INFO_LIB_AUTO");
            // Because the column is fixed length, a code shorter than five characters is stored
            // padded with spaces and can read back padded.
            entity.Property(e => e.AldMotCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ALD_MOT_COD");
            entity.Property(e => e.AldMotTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ALD_MOT_TIPO");
            // This column is variable-length varchar(255), so values are not padded.
            entity.Property(e => e.AldObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("ALD_OBS");
            entity.Property(e => e.AldStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ALD_STAT");
            entity.Property(e => e.AldTxt)
                .HasColumnType("text")
                .HasColumnName("ALD_TXT");
            entity.Property(e => e.AldUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("ALD_USR_LOGIN");
            entity.Property(e => e.AldUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("ALD_UTC");
            entity.Property(e => e.AldVlrResult)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("ALD_VLR_RESULT");
        });
    }
}
