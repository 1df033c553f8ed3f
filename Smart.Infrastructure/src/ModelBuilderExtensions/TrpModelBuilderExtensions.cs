/*
 * Maps the Trp entity onto the trp table for Entity Framework Core. The mapping has a two-column
 * key, datetime columns for the registration, start, expected end, end and cancellation times, and
 * fixed-width non-Unicode codes. Both ConfigureTrp overloads forward to Configure, and the
 * parameterless one passes "image", so the model is the same either way. The mapping must run
 * during model building, before the context is first used.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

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
            // The key pairs trp_num with trp_pac. A trp_num value may repeat under different
            // trp_pac values, but each pair must be unique, and Find takes the two values in this
            // order.
            entity.HasKey(e => new { e.TrpNum, e.TrpPac })
                .HasName("trp_pk");

            entity.ToTable("trp");

            // Neither key column is given a type or length here, so their SQL types come from EF
            // Core conventions for the CLR property types.
            entity.Property(e => e.TrpNum)
                .HasColumnName("trp_num");

            entity.Property(e => e.TrpPac)
                .HasColumnName("trp_pac");

            entity.Property(e => e.TrpCnv)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_cnv");

            // trp_dias_amg is variable length, up to 15 characters, while trp_freq_amg below is a
            // single fixed character.
            entity.Property(e => e.TrpDiasAmg)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("trp_dias_amg");

            // HasColumnType forces datetime rather than datetime2. On SQL Server this type rounds
            // times to steps of about 3 ms and has a narrower date range.
            entity.Property(e => e.TrpDthrCanc)
                .HasColumnType("datetime")
                .HasColumnName("trp_dthr_canc");

            entity.Property(e => e.TrpDthrFim)
                .HasColumnType("datetime")
                .HasColumnName("trp_dthr_fim");

            entity.Property(e => e.TrpDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("trp_dthr_ini");

            entity.Property(e => e.TrpDthrPrevfim)
                .HasColumnType("datetime")
                .HasColumnName("trp_dthr_prevfim");

            entity.Property(e => e.TrpDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("trp_dthr_reg");

            entity.Property(e => e.TrpFreqAmg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("trp_freq_amg");

            // In a fixed five-character column, a code such as "12" is stored and read back with
            // three trailing spaces on SQL Server. This matters when loaded values are compared in
            // C#.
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

            // trp_psv_solic and trp_qtde carry only a column name, so their SQL types also come
            // from convention.
            entity.Property(e => e.TrpPsvSolic)
                .HasColumnName("trp_psv_solic");

            entity.Property(e => e.TrpQtde)
                .HasColumnName("trp_qtde");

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

            // Both login columns are fixed at ten characters. A shorter login is padded to ten,
            // and a longer one does not fit the column.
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
