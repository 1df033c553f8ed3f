/*
 * Maps the Exs entity onto the EXS table for Entity Framework Core. Both ConfigureExs overloads
 * call Configure, which registers the key, the table and the column mappings in a single
 * Entity<Exs> callback. It must run on the model builder while the model is being built, before
 * the context is used for queries or migrations.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExsModelBuilderExtensions
{
    /// <summary>
    /// This overload passes the default "image" as tipoBinario, so callers that don't choose a
    /// binary type get the same result as ConfigureExs(modelBuilder, "image").
    /// </summary>
    public static void ConfigureExs(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    public static void ConfigureExs(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Entity&lt;Exs&gt; returns the same builder each time it is called, so running this twice on
    /// one model builder adjusts the existing mapping instead of adding a second entity.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Exs>(entity =>
        {
            // The primary key combines four columns, so a row is only unique for its whole tuple,
            // and two rows may share any three of them. Lookups such as Find must pass the values
            // in this order: patient, date-time, exam code, item id. "exs_pk" is the constraint
            // name that migrations create.
            entity.HasKey(e => new { e.ExsPexPac, e.ExsPexDthr, e.ExsExmCod, e.ExsItemId }).HasName("exs_pk");
            // These properties get only a column name, so their SQL types, lengths and nullability
            // come from EF Core conventions for the CLR property types.
            entity.Property(e => e.ExsTab).HasColumnName("EXS_TAB");
            entity.Property(e => e.ExsCodRef).HasColumnName("EXS_COD_REF");
            entity.Property(e => e.ExsStt).HasColumnName("EXS_STT");
            entity.Property(e => e.ExsCleRef).HasColumnName("EXS_CLE_REF");
            entity.Property(e => e.ExsUnMed).HasColumnName("EXS_UN_MED");
            entity.Property(e => e.ExsModRes).HasColumnName("EXS_MOD_RES");
            entity.Property(e => e.ExsTexPad).HasColumnName("EXS_TEX_PAD");
            entity.Property(e => e.ExsQt).HasColumnName("EXS_QT");
            entity.Property(e => e.ExsRefTx).HasColumnName("EXS_REF_TX");
            entity.Property(e => e.ExsRefIni).HasColumnName("EXS_REF_INI");
            entity.Property(e => e.ExsRefFim).HasColumnName("EXS_REF_FIM");

            // The table can be mapped after the property calls because the builder records the
            // configuration and does not apply it step by step.
            entity.ToTable("EXS");

            entity.Property(e => e.ExsPexPac).HasColumnName("EXS_PEX_PAC");
            // "datetime" fixes the SQL Server type, so values are stored with datetime's precision
            // and not datetime2's.
            entity.Property(e => e.ExsPexDthr).HasColumnName("EXS_PEX_DTHR").HasColumnType("datetime");
            // numeric(6, 0) holds integers of up to six digits, from -999999 to 999999, with no
            // fraction.
            entity.Property(e => e.ExsExmCod).HasColumnName("EXS_EXM_COD").HasColumnType("numeric(6, 0)");
            entity.Property(e => e.ExsItemId).HasColumnName("EXS_ITEM_ID");
            // IsUnicode(false) with a maximum length of 30 gives a non-Unicode varchar(30) column
            // instead of nvarchar.
            entity.Property(e => e.ExsCodAmostra).HasMaxLength(30).IsUnicode(false).HasColumnName("EXS_COD_AMOSTRA");
            entity.Property(e => e.ExsCodConv).HasMaxLength(10).IsUnicode(false).HasColumnName("EXS_COD_CONV");
            entity.Property(e => e.ExsCodExterno).HasColumnName("EXS_COD_EXTERNO");
            entity.Property(e => e.ExsComent).HasMaxLength(2000).IsUnicode(false).HasColumnName("EXS_COMENT");
            entity.Property(e => e.ExsDelDthr).HasColumnName("EXS_DEL_DTHR").HasColumnType("datetime");
            // Together, HasMaxLength(1), IsUnicode(false) and IsFixedLength give char(1), a
            // one-character flag column. Fixed-length columns pad shorter values with spaces.
            entity.Property(e => e.ExsDelLogica).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_DEL_LOGICA");
            entity.Property(e => e.ExsDelMotivo).HasMaxLength(255).IsUnicode(false).HasColumnName("EXS_DEL_MOTIVO");
            entity.Property(e => e.ExsDelUsrLogin).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("EXS_DEL_USR_LOGIN");
            entity.Property(e => e.ExsFrmId).HasColumnName("EXS_FRM_ID");
            entity.Property(e => e.ExsHorExec).HasMaxLength(255).IsUnicode(false).HasColumnName("EXS_HOR_EXEC");
            entity.Property(e => e.ExsIndDestaque).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_IND_DESTAQUE");
            entity.Property(e => e.ExsIndEditado).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_IND_EDITADO");
            entity.Property(e => e.ExsIndGerarValor).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_IND_GERAR_VALOR");
            entity.Property(e => e.ExsIndLiberado).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_IND_LIBERADO");
            entity.Property(e => e.ExsIndPrt).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_IND_PRT");
            entity.Property(e => e.ExsIndRelatAlta).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_IND_RELAT_ALTA");
            // This column name is lowercase while most are uppercase. Names are used exactly as
            // written, so on a case-sensitive collation they must match the database's casing.
            entity.Property(e => e.ExsIndSemTabela).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("exs_ind_sem_tabela");
            entity.Property(e => e.ExsIndUrg).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("exs_ind_urg");
            entity.Property(e => e.ExsItemPai).HasColumnName("exs_item_pai");
            entity.Property(e => e.ExsJustificativa).HasMaxLength(255).IsUnicode(false).HasColumnName("exs_justificativa");
            entity.Property(e => e.ExsMsgIdDenuncia).HasColumnName("EXS_MSG_ID_DENUNCIA");
            entity.Property(e => e.ExsNumPai).HasColumnName("exs_num_pai");
            entity.Property(e => e.ExsObs).HasMaxLength(255).IsUnicode(false).HasColumnName("EXS_OBS");
            entity.Property(e => e.ExsObsRelatAlta).HasMaxLength(100).IsUnicode(false).HasColumnName("EXS_OBS_RELAT_ALTA");
            entity.Property(e => e.ExsOrdemProcedSus).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("exs_ordem_proced_sus");
            entity.Property(e => e.ExsOrpNum).HasColumnName("exs_orp_num");
            entity.Property(e => e.ExsPedInt).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_PED_INT");
            entity.Property(e => e.ExsQtde).HasColumnName("EXS_QTDE").HasColumnType("numeric(6, 0)");
            entity.Property(e => e.ExsResultado).HasMaxLength(20).IsUnicode(false).HasColumnName("EXS_RESULTADO");
            // "text" is an unbounded legacy type, so no maximum length is set here.
            entity.Property(e => e.ExsResultadoBlob).HasColumnName("EXS_RESULTADO_BLOB").HasColumnType("text");
            entity.Property(e => e.ExsResultadoConclusao).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("EXS_RESULTADO_CONCLUSAO");
            entity.Property(e => e.ExsResultadoDthr).HasColumnName("EXS_RESULTADO_DTHR").HasColumnType("datetime");
            entity.Property(e => e.ExsResultadoDthrRealiza).HasColumnName("EXS_RESULTADO_DTHR_REALIZA").HasColumnType("datetime");
            entity.Property(e => e.ExsResultadoUsrLogin).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("EXS_RESULTADO_USR_LOGIN");
            entity.Property(e => e.ExsStatusDenuncia).HasMaxLength(1).IsUnicode(false).HasColumnName("EXS_STATUS_DENUNCIA");
            entity.Property(e => e.ExsStrExec).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("EXS_STR_EXEC");
            entity.Property(e => e.ExsTapCod).HasMaxLength(5).IsUnicode(false).IsFixedLength().HasColumnName("EXS_TAP_COD");
            entity.Property(e => e.ExsTextoJustif).HasColumnName("EXS_TEXTO_JUSTIF").HasColumnType("text");
            // numeric(20, 10) keeps ten digits after the decimal point and ten before it, so
            // 1234567890.0123456789 fits but 12345678901 does not.
            entity.Property(e => e.ExsValor).HasColumnName("EXS_VALOR").HasColumnType("numeric(20, 10)");
        });
    }
}
