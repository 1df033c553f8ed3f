/*
 * Maps the Amg entity onto the lowercase amg table for Entity Framework Core, with a three-column
 * composite key and explicit column names, SQL types and lengths for every property. ConfigureAmg,
 * with or without a binary type, ends in Configure, which registers the whole mapping in one
 * modelBuilder.Entity<Amg> call during model building. No secondary index is declared for this
 * table.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Extension methods for configuring Amg entity
/// </summary>
public static class AmgModelBuilderExtensions
{
    /// <summary>
    /// Configure Amg entity
    /// </summary>
    public static void ConfigureAmg(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configure Amg entity
    /// </summary>
    public static void ConfigureAmg(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Configure Amg entity
    /// </summary>    
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Amg>(entity =>
        {
            // Rows are unique per combination of AmgPac, AmgDthrIni and AmgExt. The same AmgPac
            // can therefore appear many times, each with a different start timestamp or AmgExt
            // value. The database constraint is named amg_pk.
            entity.HasKey(e => new { e.AmgPac, e.AmgDthrIni, e.AmgExt }).HasName("amg_pk");

            entity.ToTable("amg");

            entity.Property(e => e.AmgPac)
                .HasColumnName("amg_pac");
            // The start timestamp is stored as datetime and is part of the key, so a lookup by key
            // must supply exactly the stored value.
            entity.Property(e => e.AmgDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("amg_dthr_ini");
            entity.Property(e => e.AmgExt)
                .HasColumnName("amg_ext");
            entity.Property(e => e.AmgBloqDthr)
                .HasColumnType("datetime")
                .HasColumnName("amg_bloq_dthr");
            entity.Property(e => e.AmgConfirmDthr)
                .HasColumnType("datetime")
                .HasColumnName("amg_confirm_dthr");
            // This is a fixed-length, three-character, non-Unicode column, and the database pads
            // shorter codes with spaces.
            entity.Property(e => e.AmgConfirmMoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_confirm_moc");
            // Notes use variable-length varchar(255) with no padding. The 255 limit is only a
            // column size: Entity Framework does not check it before saving.
            entity.Property(e => e.AmgConfirmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("amg_confirm_obs");
            entity.Property(e => e.AmgConfirmStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_confirm_stat");
            entity.Property(e => e.AmgConfirmUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_confirm_usr");
            entity.Property(e => e.AmgDthr)
                .HasColumnType("datetime")
                .HasColumnName("amg_dthr");
            entity.Property(e => e.AmgDthrCanc)
                .HasColumnType("datetime")
                .HasColumnName("amg_dthr_canc");
            entity.Property(e => e.AmgDthrFim)
                .HasColumnType("datetime")
                .HasColumnName("amg_dthr_fim");
            entity.Property(e => e.AmgEmailDthr)
                .HasColumnType("datetime")
                .HasColumnName("amg_email_dthr");
            entity.Property(e => e.AmgEmailUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_email_usr_login");
            entity.Property(e => e.AmgLocCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_loc_cod");
            entity.Property(e => e.AmgMotCodCanc)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_mot_cod_canc");
            entity.Property(e => e.AmgMotTipoCanc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_mot_tipo_canc");
            entity.Property(e => e.AmgObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("amg_obs");
            entity.Property(e => e.AmgObsCanc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("amg_obs_canc");
            // These columns get only a name, so their SQL type and nullability follow Entity
            // Framework conventions for each property's CLR type.
            entity.Property(e => e.AmgOsmNum)
                .HasColumnName("amg_osm_num");
            entity.Property(e => e.AmgOsmSerie)
                .HasColumnName("amg_osm_serie");
            entity.Property(e => e.AmgPsvBloq)
                .HasColumnName("amg_psv_bloq");
            entity.Property(e => e.AmgSmmNum)
                .HasColumnName("amg_smm_num");
            entity.Property(e => e.AmgStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_status");
            entity.Property(e => e.AmgTrpNum)
                .HasColumnName("amg_trp_num");
            // Login columns here and below are char(10). A login shorter than ten characters reads
            // back with trailing spaces, so comparisons against trimmed strings need to account
            // for the padding.
            entity.Property(e => e.AmgUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_usr_login");
            // The cancellation login uses the same char(10) layout as AmgUsrLogin, so values can
            // be compared between the two columns directly.
            entity.Property(e => e.AmgUsrLoginCanc)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("amg_usr_login_canc");
        });
    }
}
