/*
 * Maps the Exm entity onto the EXM table through EF Core's fluent ModelBuilder API. It sets a
 * primary key named exm_pk, an explicit column name for each mapped property, and SQL types,
 * lengths and fixed-length non-Unicode settings for most string and numeric columns. Both
 * ConfigureExm overloads delegate to Configure, and the parameterless one passes "image" as
 * tipoBinario. ModelBuilder settings only take effect while the model is being built, so these
 * methods must be called during model creation.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

public static class ExmModelBuilderExtensions {
    /// <summary>
    /// Parameterless entry point: it supplies "image" as tipoBinario and otherwise does the same as
    /// the overload below.
    /// </summary>
    public static void ConfigureExm(this ModelBuilder modelBuilder) {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets the caller choose tipoBinario and passes it unchanged to Configure.
    /// </summary>
    public static void ConfigureExm(this ModelBuilder modelBuilder, string tipoBinario) {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Registers the whole Exm mapping in one Entity&lt;Exm&gt; callback. Every call inside it
    /// configures the same entity builder, so their order does not matter. ToTable placed after the
    /// first property mappings still applies to them, and a property configured twice, such as
    /// ExmCod, ends up with the settings of both calls combined.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario) {
        modelBuilder.Entity<Exm>(entity => {
            // ExmCod is the single-column primary key. HasName only names the key constraint in
            // the database; the key's column name EXM_COD is set further down.
            entity.HasKey(e => e.ExmCod).HasName("exm_pk");
            // These columns get only a name. Their SQL type, nullability and length come from EF
            // Core conventions for each property's CLR type.
            entity.Property(e => e.ExmStr).HasColumnName("EXM_STR");
            entity.Property(e => e.ExmPpcCod).HasColumnName("EXM_PPC_COD");
            entity.Property(e => e.FilExmCod).HasColumnName("FIL_EXM_COD");
            entity.Property(e => e.ExmCnvCod).HasColumnName("EXM_CNV_COD");
            entity.Property(e => e.ExmAgrupCod).HasColumnName("EXM_AGRUP_COD");
            entity.Property(e => e.ExmNumAtd).HasColumnName("EXM_NUM_ATD");
            entity.Property(e => e.ExmSitEspCond).HasColumnName("EXM_SIT_ESP_COND");
            entity.Property(e => e.ExmSitEspAmb).HasColumnName("EXM_SIT_ESP_AMB");
            entity.Property(e => e.ExmSitEspUti).HasColumnName("EXM_SIT_ESP_UTI");
            entity.Property(e => e.ExmSitEspInt).HasColumnName("EXM_SIT_ESP_INT");
            entity.Property(e => e.ExmSitEspDoa).HasColumnName("EXM_SIT_ESP_DOA");

            entity.ToTable("EXM");

            // numeric(6, 0) holds whole numbers of up to six digits, so codes range up to 999999.
            // The exam code key columns in EXM_STR and EXM_VAR use the same type.
            entity.Property(e => e.ExmCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("EXM_COD");
            // IsUnicode(false) without IsFixedLength gives a variable-length non-Unicode column of
            // up to 10 characters. EF Core does not check the length on save, so a longer value is
            // left to the database to refuse.
            entity.Property(e => e.ExmAbrev)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("EXM_ABREV");
            // Adding IsFixedLength makes this a fixed-length column of 5 characters. On databases
            // that pad such columns, "AB" is stored and read back as "AB" followed by three
            // spaces, so equality checks in code may need trimming.
            entity.Property(e => e.ExmAmoCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_AMO_COD");
            entity.Property(e => e.ExmCexExmCodRef).HasColumnName("EXM_CEX_EXM_COD_REF");
            entity.Property(e => e.ExmCodAmb)
                .HasMaxLength(12)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_COD_AMB");
            // Column names are sent exactly as written. This name and the other lower-case ones
            // must match the table's spelling only where the database treats identifiers
            // case-sensitively.
            entity.Property(e => e.ExmCodSbgrp)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exm_cod_sbgrp");
            entity.Property(e => e.ExmCodSus)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_COD_SUS");
            entity.Property(e => e.ExmDescExtendida)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("EXM_DESC_EXTENDIDA");
            entity.Property(e => e.ExmDuplicidadeAcao)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exm_duplicidade_acao");
            entity.Property(e => e.ExmEdlCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exm_edl_cod");
            // With a fixed length of 1, any non-null value read back has exactly one character on
            // padding databases, so an empty string comes back as a single space.
            entity.Property(e => e.ExmEscopo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_ESCOPO");

            entity.Property(e => e.ExmExgCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_EXG_COD");
            entity.Property(e => e.ExmIdadeAcao)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exm_idade_acao");
            entity.Property(e => e.ExmImpIndividual)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_IMP_INDIVIDUAL");
            entity.Property(e => e.ExmIndCex)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_IND_CEX");
            entity.Property(e => e.ExmIndCirurgia)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_IND_CIRURGIA");
            entity.Property(e => e.ExmIndCmpNoPedido)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_IND_CMP_NO_PEDIDO");
            entity.Property(e => e.ExmIndObsPex)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_IND_OBS_PEX");
            entity.Property(e => e.ExmIndPepResumo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_IND_PEP_RESUMO");
            entity.Property(e => e.ExmIndQtde)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_IND_QTDE");
            // No type or length is given here, so the column follows convention for the property's
            // CLR type.
            entity.Property(e => e.ExmIntervaloDias).HasColumnName("exm_intervalo_dias");
            entity.Property(e => e.ExmMsgDestino)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_MSG_DESTINO");
            entity.Property(e => e.ExmMsgGrpDestino)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_MSG_GRP_DESTINO");
            // Fixed length 70: on padding databases a 10-character name comes back with 60
            // trailing spaces.
            entity.Property(e => e.ExmNome)
                .HasMaxLength(70)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_NOME");
            entity.Property(e => e.ExmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("EXM_OBS");
            // The "text" column type carries no length limit, so no HasMaxLength is set. EXM_OBS,
            // by contrast, stops at 255 characters.
            entity.Property(e => e.ExmObsJustif)
                .HasColumnType("text")
                .HasColumnName("EXM_OBS_JUSTIF");
            // numeric(2, 0) allows at most two digits, so values range from -99 to 99.
            entity.Property(e => e.ExmOrdem)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("EXM_ORDEM");
            entity.Property(e => e.ExmOrdemProcedSus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exm_ordem_proced_sus");
            // numeric(3, 0) allows values from -999 to 999.
            entity.Property(e => e.ExmPag)
                .HasColumnType("numeric(3, 0)")
                .HasColumnName("EXM_PAG");
            entity.Property(e => e.ExmPedInterno)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_PED_INTERNO");
            // These four columns are mapped by name only; their types come from convention.
            entity.Property(e => e.ExmPsvCodFila).HasColumnName("EXM_PSV_COD_FILA");
            entity.Property(e => e.ExmQtdeDef).HasColumnName("EXM_QTDE_DEF");
            entity.Property(e => e.ExmRestricaoIdadeMax).HasColumnName("exm_restricao_idade_max");
            entity.Property(e => e.ExmRestricaoIdadeMin).HasColumnName("exm_restricao_idade_min");
            entity.Property(e => e.ExmRestricaoSexo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exm_restricao_sexo");
            entity.Property(e => e.ExmRot)
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_ROT");
            entity.Property(e => e.ExmRotina)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_ROTINA");
            entity.Property(e => e.ExmSexoAcao)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exm_sexo_acao");
            entity.Property(e => e.ExmSmkCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_SMK_COD");
            entity.Property(e => e.ExmSmkTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_SMK_TIPO");
            entity.Property(e => e.ExmStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("exm_status");
            // Like the other three-character codes in this mapping, values shorter than 3 are
            // padded on databases that pad fixed-length columns.
            entity.Property(e => e.ExmTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("EXM_TIPO");
        });

    }
}
