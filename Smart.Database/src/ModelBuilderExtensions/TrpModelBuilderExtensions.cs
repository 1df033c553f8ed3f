/*
 * Maps the Trp entity to the trp table for EF Core. Both ConfigureTrp overloads forward to
 * Configure, which sets a two-column key, several datetime columns, fixed-length non-Unicode codes
 * and variable-length text fields. Every column gets an explicit lowercase name.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

public static class TrpModelBuilderExtensions
{
    public static void ConfigureTrp(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureTrp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Trp>(entity =>
        {
            // With a composite key, EF does not generate values by convention, so both TrpNum and
            // TrpPac must be set before insert. The pair must be unique, not either column alone.
            entity.HasKey(e => new { e.TrpNum, e.TrpPac }).HasName("trp_pk");

            entity.ToTable("trp");

            entity.Property(e => e.TrpNum).HasColumnName("trp_num");
            entity.Property(e => e.TrpPac).HasColumnName("trp_pac");
            entity.Property(e => e.TrpCnv)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_cnv");
            // trp_dias_amg is variable length, up to 15 characters, and is stored without padding.
            // The one-character trp_freq_amg below is fixed length instead.
            entity.Property(e => e.TrpDiasAmg)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("trp_dias_amg");
            // SQL Server datetime rounds fractions of a second to steps of .000, .003 or .007. A
            // value ending in .002 seconds is therefore stored as .003, and the same applies to
            // every trp_dthr column.
            entity.Property(e => e.TrpDthrCanc)
                .HasColumnType("datetime")
                .HasColumnName("trp_dthr_canc");
            entity.Property(e => e.TrpDthrFim).HasColumnType("datetime").HasColumnName("trp_dthr_fim");
            entity.Property(e => e.TrpDthrIni).HasColumnType("datetime").HasColumnName("trp_dthr_ini");
            entity.Property(e => e.TrpDthrPrevfim)
                .HasColumnType("datetime")
                .HasColumnName("trp_dthr_prevfim");
            entity.Property(e => e.TrpDthrReg).HasColumnType("datetime").HasColumnName("trp_dthr_reg");
            entity.Property(e => e.TrpFreqAmg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_freq_amg");
            // The cancellation columns (motive code, motive type, observation, timestamp and
            // login) have no defaults. EF writes whatever the entity holds for them.
            entity.Property(e => e.TrpMotCodCanc)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_mot_cod_canc");
            entity.Property(e => e.TrpMotTipoCanc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_mot_tipo_canc");
            entity.Property(e => e.TrpObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("trp_obs");
            entity.Property(e => e.TrpObsCanc)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("trp_obs_canc");
            entity.Property(e => e.TrpPln)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_pln");
            entity.Property(e => e.TrpPsvSolic).HasColumnName("trp_psv_solic");
            entity.Property(e => e.TrpQtde).HasColumnName("trp_qtde");
            // trp_smk_cod is char(8). HasMaxLength does not make EF trim longer strings; the
            // database enforces the width on save.
            entity.Property(e => e.TrpSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_smk_cod");
            entity.Property(e => e.TrpSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_smk_tipo");
            // Status, type and the other one-character fixed flags are stored as char(1), with no
            // default configured.
            entity.Property(e => e.TrpStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_status");
            entity.Property(e => e.TrpStr)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_str");
            entity.Property(e => e.TrpTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_tipo");
            // Both login columns are char(10), so a shorter login is read back padded with
            // trailing spaces. Comparisons done in C# need to account for that padding.
            entity.Property(e => e.TrpUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_usr_login");
            entity.Property(e => e.TrpUsrLoginCanc)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_usr_login_canc");
        });
    }
}
