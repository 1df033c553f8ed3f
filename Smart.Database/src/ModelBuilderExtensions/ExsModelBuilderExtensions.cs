/*
 * Maps the Exs entity onto the EXS table through EF Core's fluent API, fixing its four-part key
 * and the exact name, length, Unicode setting and store type of each column. Both ConfigureExs
 * overloads delegate to Configure, so every mapping rule lives in a single lambda. The methods
 * extend ModelBuilder and have to run while the model is being built, before EF finalizes it.
 * Anything left unstated here falls back to EF's conventions for the property's CLR type.
 */
using Microsoft.EntityFrameworkCore;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Classe de extensão para configuração da entidade Exs via Fluent API do EF Core.
/// </summary>
public static class ExsModelBuilderExtensions
{
    /// <summary>
    /// Configura a entidade Exs no ModelBuilder.
    /// </summary>
    public static void ConfigureExs(this ModelBuilder modelBuilder)
    {
        // The parameterless overload supplies "image" as the binary type and otherwise behaves
        // like the overload below.
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Configura a entidade Exs no ModelBuilder com tipo binário personalizado.
    /// </summary>
    public static void ConfigureExs(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // The argument is passed through unchanged, so any change to the mapping has to be made in
        // Configure rather than here.
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Método de configuração da entidade Exs.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Entity<T> with a lambda adds to the configuration of the same entity type. Another call
        // elsewhere for Models.Exs would combine with these settings instead of replacing them.
        modelBuilder.Entity<Models.Exs>(entity =>
        {
            // EF cannot infer a composite key by convention, so it must be declared explicitly.
            // The order of the anonymous-type members sets the key column order, and HasName fixes
            // the constraint name as exs_pk.
            entity.HasKey(e => new { e.ExsPexPac, e.ExsPexDthr, e.ExsExmCod, e.ExsItemId }).HasName("exs_pk");

            // Without this line EF would derive the table name from its conventions, so the
            // mapping depends on this explicit name.
            entity.ToTable("EXS");

            entity.Property(e => e.ExsPexPac).HasColumnName("EXS_PEX_PAC");
            // Setting the store type explicitly pins the column to datetime rather than the type
            // the provider would pick for the property by default.
            entity.Property(e => e.ExsPexDthr).HasColumnName("EXS_PEX_DTHR").HasColumnType("datetime");
            // numeric(6, 0) holds whole numbers of up to six digits, so 999999 is the largest
            // value the column accepts.
            entity.Property(e => e.ExsExmCod).HasColumnName("EXS_EXM_COD").HasColumnType("numeric(6, 0)");
            entity.Property(e => e.ExsItemId).HasColumnName("EXS_ITEM_ID");

            // HasMaxLength combined with IsUnicode(false) produces a non-Unicode variable-length
            // column limited to 30 characters, and the text columns below follow the same pattern.
            entity.Property(e => e.ExsCodAmostra)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("EXS_COD_AMOSTRA");
            entity.Property(e => e.ExsCodConv)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("EXS_COD_CONV");
            // Only the column name is set here, so the store type comes from EF's convention for
            // this property's CLR type. The same applies to the other name-only properties.
            entity.Property(e => e.ExsCodExterno).HasColumnName("EXS_COD_EXTERNO");
            entity.Property(e => e.ExsComent)
                .HasMaxLength(2000)
                .IsUnicode(false)
                .HasColumnName("EXS_COMENT");
            entity.Property(e => e.ExsDelDthr).HasColumnName("EXS_DEL_DTHR").HasColumnType("datetime");
            // Adding IsFixedLength to a length of 1 produces a one-character fixed-width column,
            // which is how each single-letter flag below is stored.
            entity.Property(e => e.ExsDelLogica)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_DEL_LOGICA");
            entity.Property(e => e.ExsDelMotivo)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("EXS_DEL_MOTIVO");
            entity.Property(e => e.ExsDelUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_DEL_USR_LOGIN");
            entity.Property(e => e.ExsFrmId).HasColumnName("EXS_FRM_ID");
            entity.Property(e => e.ExsHorExec)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("EXS_HOR_EXEC");
            entity.Property(e => e.ExsIndDestaque)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_IND_DESTAQUE");
            entity.Property(e => e.ExsIndEditado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_IND_EDITADO");
            entity.Property(e => e.ExsIndGerarValor)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_IND_GERAR_VALOR");
            entity.Property(e => e.ExsIndLiberado)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_IND_LIBERADO");
            entity.Property(e => e.ExsIndPrt)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_IND_PRT");
            entity.Property(e => e.ExsIndRelatAlta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_IND_RELAT_ALTA");
            // Column names are passed through exactly as written, lower case included. Changing
            // their case changes the identifier in the generated SQL.
            entity.Property(e => e.ExsIndSemTabela)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exs_ind_sem_tabela");
            entity.Property(e => e.ExsIndUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exs_ind_urg");
            entity.Property(e => e.ExsItemPai).HasColumnName("exs_item_pai");
            entity.Property(e => e.ExsJustificativa)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("exs_justificativa");
            entity.Property(e => e.ExsMsgIdDenuncia).HasColumnName("EXS_MSG_ID_DENUNCIA");
            entity.Property(e => e.ExsNumPai).HasColumnName("exs_num_pai");
            entity.Property(e => e.ExsObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("EXS_OBS");
            entity.Property(e => e.ExsObsRelatAlta)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("EXS_OBS_RELAT_ALTA");
            entity.Property(e => e.ExsOrdemProcedSus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exs_ordem_proced_sus");
            entity.Property(e => e.ExsOrpNum).HasColumnName("exs_orp_num");
            entity.Property(e => e.ExsPedInt)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_PED_INT");
            // Like the exam code, the quantity is limited to six whole digits with no decimals.
            entity.Property(e => e.ExsQtde)
                .HasColumnName("EXS_QTDE")
                .HasColumnType("numeric(6, 0)");
            entity.Property(e => e.ExsResultado)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("EXS_RESULTADO");
            // The legacy text type is set explicitly, so no length limit is declared for this
            // column in the model.
            entity.Property(e => e.ExsResultadoBlob)
                .HasColumnName("EXS_RESULTADO_BLOB")
                .HasColumnType("text");
            entity.Property(e => e.ExsResultadoConclusao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_RESULTADO_CONCLUSAO");
            entity.Property(e => e.ExsResultadoDthr).HasColumnName("EXS_RESULTADO_DTHR").HasColumnType("datetime");
            entity.Property(e => e.ExsResultadoDthrRealiza).HasColumnName("EXS_RESULTADO_DTHR_REALIZA").HasColumnType("datetime");
            entity.Property(e => e.ExsResultadoUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_RESULTADO_USR_LOGIN");
            entity.Property(e => e.ExsStatusDenuncia)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("EXS_STATUS_DENUNCIA");
            // This is a fixed-width column of three characters. Under char semantics, a shorter
            // value such as "AB" is stored padded with a trailing space.
            entity.Property(e => e.ExsStrExec)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_STR_EXEC");
            entity.Property(e => e.ExsTapCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXS_TAP_COD");
            entity.Property(e => e.ExsTextoJustif).HasColumnName("EXS_TEXTO_JUSTIF").HasColumnType("text");
            // numeric(20, 10) keeps 10 digits before and 10 after the decimal point, so
            // 9999999999.9999999999 is the largest value it can hold.
            entity.Property(e => e.ExsValor)
                .HasColumnName("EXS_VALOR")
                .HasColumnType("numeric(20, 10)");
        });
    }
}
