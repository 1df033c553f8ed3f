/*
 * Maps the Hsp domain entity to the HSP table for Entity Framework Core. It sets a composite
 * primary key, six named indexes, and for each configured property a column name plus, where
 * given, a store type, length, Unicode and fixed-length setting or database default. Both
 * ConfigureHsp overloads forward to Configure: the parameterless one passes "image" as the
 * binary-type string, and the other passes the caller's value through unchanged. All mapping runs
 * inside one Entity<Hsp> callback, which EF Core invokes immediately on the ModelBuilder, so it
 * must be applied before the model is finalized.
 */
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Static holder for ModelBuilder extension methods, so callers write modelBuilder.ConfigureHsp()
/// on the builder they already hold while setting up a context's model.
/// </summary>
public static class HspModelBuilderExtensions
{
    /// <summary>
    /// Entry point for callers that take the default binary type: it passes the fixed string
    /// "image" on to Configure, so modelBuilder.ConfigureHsp() is equivalent to
    /// modelBuilder.ConfigureHsp("image").
    /// </summary>
    public static void ConfigureHsp(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Overload for callers that choose the binary-type string themselves; the value goes to
    /// Configure as given, with no check for null or empty text.
    /// </summary>
    public static void ConfigureHsp(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Public extension, so it can be called directly as modelBuilder.Configure(type) as well as
    /// through either ConfigureHsp overload. Calling it more than once on the same builder
    /// reapplies the same settings to the same entity type; EF Core replaces a setting made again
    /// rather than adding a second table or key.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Every call in this lambda configures the one Hsp entity type builder. The order of calls
        // inside it does not matter to the resulting model: ToTable can come after some properties
        // and the key can name properties that are mapped further down.
        modelBuilder.Entity<Hsp>(entity =>
        {
            // Composite primary key: a row is identified by the pair (HspPac, HspNum), in that
            // column order, and the constraint is named PK_hsp. Two rows may share HspPac as long
            // as HspNum differs, e.g. (100, 1) and (100, 2) are distinct. Both parts of the key
            // are mapped to their column names further down.
            entity.HasKey(e => new { e.HspPac, e.HspNum }).HasName("PK_hsp");
            // These five properties get only a column name, so their store type, length and
            // nullability come from EF Core conventions for their CLR types, which are declared on
            // the entity class.
            entity.Property(e => e.HspDecidiuFicarLeito).HasColumnName("HSP_DECIDIU_FICAR_LEITO");
            entity.Property(e => e.HspSerieLanc).HasColumnName("HSP_SERIE_LANC");
            entity.Property(e => e.HspSerieAgenda).HasColumnName("HSP_SERIE_AGENDA");
            entity.Property(e => e.HspNome).HasColumnName("HSP_NOME");
            entity.Property(e => e.HspIni).HasColumnName("HSP_INI");

            // Binds the entity to the table HSP. The column names given below must match that
            // table exactly as spelled, including the lowercase ones such as hsp_carater_atend.
            entity.ToTable("HSP");

            // Named single-column indexes on HspDthra, HspDthre and HspStat. The names are fixed
            // so the model matches the existing index names instead of EF Core's generated IX_
            // names.
            entity.HasIndex(e => e.HspDthra, "hsp_dthra_idx");
            entity.HasIndex(e => e.HspDthre, "hsp_dthre_idx");
            // Composite index over (HspMaePacReg, HspMaeHspNum) in that order. A lookup filtering
            // on HspMaePacReg alone can use its leading column, one filtering only on HspMaeHspNum
            // cannot.
            entity.HasIndex(e => new { e.HspMaePacReg, e.HspMaeHspNum }, "hsp_mae_idx");
            // Composite index with the series string first and the number second;
            // HspLibPagNflSerie is limited to 5 non-Unicode characters below, which bounds the
            // index key size for that column.
            entity.HasIndex(e => new { e.HspLibPagNflSerie, e.HspLibPagNflNum }, "hsp_nfl_idx");
            entity.HasIndex(e => e.HspStat, "hsp_stat_idx");
            // Index on HspTrakPassagem, whose column is a varchar of up to 100 characters as
            // mapped further down.
            entity.HasIndex(e => e.HspTrakPassagem, "hsp_trak_passagem_idx");

            // Key columns: both parts of PK_hsp only get a column name here, so their store types
            // follow the CLR types of HspPac and HspNum.
            entity.Property(e => e.HspPac).HasColumnName("HSP_PAC");
            entity.Property(e => e.HspNum).HasColumnName("HSP_NUM");
            // numeric(p, 0) stores whole numbers of up to p digits with no decimal places:
            // E_HSP_PAC_REG holds at most 8 digits (up to 99999999) and E_HSP_REG_GENESE at most 6
            // (up to 999999).
            entity.Property(e => e.EHspPacReg).HasColumnType("numeric(8, 0)").HasColumnName("E_HSP_PAC_REG");
            entity.Property(e => e.EHspRegGenese).HasColumnType("numeric(6, 0)").HasColumnName("E_HSP_REG_GENESE");
            // No length or type is given here, so the provider's default mapping for the
            // property's CLR type applies.
            entity.Property(e => e.HspAltGrSesId).HasColumnName("hsp_alt_gr_ses_id");
            // One-character non-Unicode fixed-length column (char(1) on SQL Server) with a
            // database default of "N". When a new Hsp is inserted with HspBloqFms still null, the
            // CLR default for a string, EF Core leaves the column out of the INSERT and the
            // database fills in "N", so setting it to null on insert also ends up as "N".
            entity.Property(e => e.HspBloqFms).HasMaxLength(1).IsUnicode(false).HasDefaultValue("N").IsFixedLength().HasColumnName("HSP_BLOQ_FMS");
            // text is a SQL Server large-text type with no length limit set here; the same mapping
            // is used for HSP_ORIENT and the two HSP_REL_ALTA columns.
            entity.Property(e => e.HspBol).HasColumnType("text").HasColumnName("HSP_BOL");
            // Without IsFixedLength this becomes a variable-length non-Unicode column (varchar(1)
            // on SQL Server): an empty string is stored as empty, not padded to one space.
            entity.Property(e => e.HspCaraterAtend).HasMaxLength(1).IsUnicode(false).HasColumnName("hsp_carater_atend");
            entity.Property(e => e.HspCcihObs).HasMaxLength(255).IsUnicode(false).HasColumnName("HSP_CCIH_OBS");
            // varchar(8): EF Core does not check the length before saving, so a longer value fails
            // at the database when the row is written.
            entity.Property(e => e.HspCidCodAlta).HasMaxLength(8).IsUnicode(false).HasColumnName("hsp_cid_cod_alta");
            entity.Property(e => e.HspCihaProcRealiz).HasMaxLength(10).IsUnicode(false).HasColumnName("HSP_CIHA_PROC_REALIZ");
            // char(3): a fixed-length column pads shorter values with trailing spaces, so storing
            // "1" reads back as "1  " (one digit, two spaces). Code comparing these codes should
            // allow for the padding.
            entity.Property(e => e.HspCleCod).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_CLE_COD");
            entity.Property(e => e.HspClincCir).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_CLINC_CIR");
            entity.Property(e => e.HspCnv).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_CNV");
            entity.Property(e => e.HspCoberturaEsp).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("hsp_cobertura_esp");
            entity.Property(e => e.HspCondAlta).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_COND_ALTA");
            entity.Property(e => e.HspDifAcomodMotCod).HasMaxLength(5).IsUnicode(false).IsFixedLength().HasColumnName("HSP_DIF_ACOMOD_MOT_COD");
            entity.Property(e => e.HspDifAcomodMotTipo).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_DIF_ACOMOD_MOT_TIPO");
            // datetime is SQL Server's legacy date-time type; every timestamp column here uses it
            // rather than datetime2, so stored values follow datetime's range and precision.
            entity.Property(e => e.HspDtPrevAlta).HasColumnType("datetime").HasColumnName("HSP_DT_PREV_ALTA");
            entity.Property(e => e.HspDthrAltaMedica).HasColumnType("datetime").HasColumnName("HSP_DTHR_ALTA_MEDICA");
            entity.Property(e => e.HspDthrHosp).HasColumnType("datetime").HasColumnName("HSP_DTHR_HOSP");
            entity.Property(e => e.HspDthrLeito).HasColumnType("datetime").HasColumnName("HSP_DTHR_LEITO");
            entity.Property(e => e.HspDthra).HasColumnType("datetime").HasColumnName("HSP_DTHRA");
            entity.Property(e => e.HspDthraAtual).HasColumnType("datetime").HasColumnName("HSP_DTHRA_ATUAL");
            entity.Property(e => e.HspDthre).HasColumnType("datetime").HasColumnName("HSP_DTHRE");
            entity.Property(e => e.HspDthreAtual).HasColumnType("datetime").HasColumnName("HSP_DTHRE_ATUAL");
            entity.Property(e => e.HspEspCod).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_ESP_COD");
            entity.Property(e => e.HspEvasaoIndAtend).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("hsp_evasao_ind_atend");
            entity.Property(e => e.HspGerintEncPosAlta).HasMaxLength(50).IsUnicode(false).HasColumnName("hsp_gerint_enc_pos_alta");
            entity.Property(e => e.HspGerintStatus).HasMaxLength(1).IsUnicode(false).HasColumnName("hsp_gerint_status");
            entity.Property(e => e.HspGerintStatusAlta).HasMaxLength(1).IsUnicode(false).HasColumnName("hsp_gerint_status_alta");
            // Like the other properties mapped with only a column name, this one takes its store
            // type from its CLR type.
            entity.Property(e => e.HspGmgCod).HasColumnName("hsp_gmg_cod");
            entity.Property(e => e.HspHpDthrLastQuebra).HasColumnType("datetime").HasColumnName("HSP_HP_DTHR_LAST_QUEBRA");
            entity.Property(e => e.HspIndAcompanhante).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_ACOMPANHANTE");
            // char(2): a single-character value such as "S" is stored padded as "S " (S plus one
            // space).
            entity.Property(e => e.HspIndAltaTransf).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_ALTA_TRANSF");
            entity.Property(e => e.HspIndDra).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("hsp_ind_dra");
            // char(2) with database default "N": a new row inserted with HspIndNecropsia null gets
            // "N", which the fixed-length column holds and returns as "N " (N plus one space), not
            // as the one-character "N".
            entity.Property(e => e.HspIndNecropsia).HasMaxLength(2).IsUnicode(false).HasDefaultValue("N").IsFixedLength().HasColumnName("HSP_IND_NECROPSIA");
            entity.Property(e => e.HspIndPermanencia).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_PERMANENCIA");
            entity.Property(e => e.HspIndRefAcomp).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_REF_ACOMP");
            entity.Property(e => e.HspIndReopera).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_REOPERA");
            entity.Property(e => e.HspIndUpCirurg).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_UP_CIRURG");
            entity.Property(e => e.HspIndUpConsultas).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_UP_CONSULTAS");
            entity.Property(e => e.HspIndUpDiarias).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_UP_DIARIAS");
            entity.Property(e => e.HspIndUpExames).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_UP_EXAMES");
            entity.Property(e => e.HspIndUpOutros).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_UP_OUTROS");
            entity.Property(e => e.HspIndUpTaxas).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_UP_TAXAS");
            entity.Property(e => e.HspIndUpTerapias).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_UP_TERAPIAS");
            entity.Property(e => e.HspIndUpgrade).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_IND_UPGRADE");
            entity.Property(e => e.HspIndVerao).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("hsp_ind_verao");
            entity.Property(e => e.HspLibPag).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_LIB_PAG");
            entity.Property(e => e.HspLibPagDthr).HasColumnType("datetime").HasColumnName("HSP_LIB_PAG_DTHR");
            entity.Property(e => e.HspLibPagNflNum).HasColumnName("HSP_LIB_PAG_NFL_NUM");
            // Series part of hsp_nfl_idx: a variable-length non-Unicode column of up to 5
            // characters, paired with the number in HSP_LIB_PAG_NFL_NUM.
            entity.Property(e => e.HspLibPagNflSerie).HasMaxLength(5).IsUnicode(false).HasColumnName("HSP_LIB_PAG_NFL_SERIE");
            entity.Property(e => e.HspLibPagNum).HasColumnName("HSP_LIB_PAG_NUM");
            entity.Property(e => e.HspLibPagSerie).HasColumnName("HSP_LIB_PAG_SERIE");
            entity.Property(e => e.HspLibPagUsrLogin).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("HSP_LIB_PAG_USR_LOGIN");
            entity.Property(e => e.HspLoc).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_LOC");
            entity.Property(e => e.HspLocalAtend).HasMaxLength(1).IsUnicode(false).HasColumnName("hsp_local_atend");
            entity.Property(e => e.HspMaeHspNum).HasColumnName("HSP_MAE_HSP_NUM");
            entity.Property(e => e.HspMaePacReg).HasColumnName("HSP_MAE_PAC_REG");
            entity.Property(e => e.HspMcnv).HasMaxLength(30).IsUnicode(false).IsFixedLength().HasColumnName("HSP_MCNV");
            entity.Property(e => e.HspMcnvDtValid).HasColumnType("datetime").HasColumnName("HSP_MCNV_DT_VALID");
            // Ten-digit whole numbers, up to 9999999999; the same type is used for the second
            // protocol column below.
            entity.Property(e => e.HspMcnvProtocolo).HasColumnType("numeric(10, 0)").HasColumnName("HSP_MCNV_PROTOCOLO");
            entity.Property(e => e.HspMcnvProtocolo2).HasColumnType("numeric(10, 0)").HasColumnName("HSP_MCNV_PROTOCOLO2");
            entity.Property(e => e.HspMda).HasColumnName("HSP_MDA");
            entity.Property(e => e.HspMde).HasColumnName("HSP_MDE");
            entity.Property(e => e.HspModAss).HasMaxLength(1).IsUnicode(false).HasColumnName("hsp_mod_ass");
            entity.Property(e => e.HspModalidade).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("HSP_MODALIDADE");
            // char(40): a free-text reason shorter than 40 characters comes back padded with
            // trailing spaces to 40.
            entity.Property(e => e.HspMot).HasMaxLength(40).IsUnicode(false).IsFixedLength().HasColumnName("HSP_MOT");
            entity.Property(e => e.HspMotObito).HasMaxLength(100).IsUnicode(false).HasColumnName("HSP_MOT_OBITO");
            entity.Property(e => e.HspObitoCidAssoc).HasMaxLength(8).IsUnicode(false).IsFixedLength().HasColumnName("HSP_OBITO_CID_ASSOC");
            entity.Property(e => e.HspObitoCidAssoc2).HasMaxLength(8).IsUnicode(false).IsFixedLength().HasColumnName("HSP_OBITO_CID_ASSOC_2");
            entity.Property(e => e.HspObitoCidCod).HasMaxLength(8).IsUnicode(false).IsFixedLength().HasColumnName("HSP_OBITO_CID_COD");
            entity.Property(e => e.HspObitoNum).HasMaxLength(20).IsUnicode(false).HasColumnName("HSP_OBITO_NUM");
            entity.Property(e => e.HspObs).HasMaxLength(255).IsUnicode(false).HasColumnName("HSP_OBS");
            // text column, the same large-text mapping as HSP_BOL above.
            entity.Property(e => e.HspOrient).HasColumnType("text").HasColumnName("HSP_ORIENT");
            entity.Property(e => e.HspPedRef).HasMaxLength(100).IsUnicode(false).HasColumnName("hsp_ped_ref");
            entity.Property(e => e.HspPlanservBmMotCod).HasMaxLength(5).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PLANSERV_BM_MOT_COD");
            entity.Property(e => e.HspPlanservBmMotCod2).HasMaxLength(5).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PLANSERV_BM_MOT_COD2");
            entity.Property(e => e.HspPlanservBmMotTipo).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PLANSERV_BM_MOT_TIPO");
            entity.Property(e => e.HspPlanservBmMotTipo2).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PLANSERV_BM_MOT_TIPO2");
            entity.Property(e => e.HspPlanservRatDtEmis).HasColumnType("datetime").HasColumnName("HSP_PLANSERV_RAT_DT_EMIS");
            // varchar(14) holding at most 14 characters; a longer value is rejected by the
            // database on save, not trimmed by EF Core.
            entity.Property(e => e.HspPlanservRatEmpresa).HasMaxLength(14).IsUnicode(false).HasColumnName("HSP_PLANSERV_RAT_EMPRESA");
            entity.Property(e => e.HspPlanservRatNumero).HasMaxLength(20).IsUnicode(false).HasColumnName("HSP_PLANSERV_RAT_NUMERO");
            entity.Property(e => e.HspPlnCod).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PLN_COD");
            entity.Property(e => e.HspPreAlta).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PRE_ALTA");
            entity.Property(e => e.HspPreAltaRegDthr).HasColumnType("datetime").HasColumnName("HSP_PRE_ALTA_REG_DTHR");
            entity.Property(e => e.HspPreAltaRegUsr).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PRE_ALTA_REG_USR");
            entity.Property(e => e.HspProc1).HasMaxLength(8).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PROC1");
            entity.Property(e => e.HspProc2).HasMaxLength(8).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PROC2");
            entity.Property(e => e.HspProc3).HasMaxLength(8).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PROC3");
            entity.Property(e => e.HspProcedencia).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_PROCEDENCIA");
            entity.Property(e => e.HspProcedenciaAlta).HasMaxLength(1).IsUnicode(false).HasColumnName("hsp_procedencia_alta");
            entity.Property(e => e.HspProcedenciaOutra).HasMaxLength(50).IsUnicode(false).HasColumnName("HSP_PROCEDENCIA_OUTRA");
            entity.Property(e => e.HspPsvEncaminhador).HasColumnName("hsp_psv_encaminhador");
            entity.Property(e => e.HspPsvSolic).HasColumnName("HSP_PSV_SOLIC");
            entity.Property(e => e.HspRegimeAtend).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("hsp_regime_atend");
            entity.Property(e => e.HspRelAltaEvolucao).HasColumnType("text").HasColumnName("HSP_REL_ALTA_EVOLUCAO");
            entity.Property(e => e.HspRelAltaMotivo).HasColumnType("text").HasColumnName("HSP_REL_ALTA_MOTIVO");
            // These two columns get only a name, so their store types come from the CLR types of
            // the properties.
            entity.Property(e => e.HspRelatAltaCdgNum).HasColumnName("HSP_RELAT_ALTA_CDG_NUM");
            entity.Property(e => e.HspRelatAltaCdgSerie).HasColumnName("HSP_RELAT_ALTA_CDG_SERIE");
            entity.Property(e => e.HspRpvId).HasColumnName("HSP_RPV_ID");
            entity.Property(e => e.HspRspNum).HasMaxLength(30).IsUnicode(false).HasColumnName("HSP_RSP_NUM");
            entity.Property(e => e.HspSaudeOcup).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("hsp_saude_ocup");
            entity.Property(e => e.HspSmkTipo).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_SMK_TIPO");
            entity.Property(e => e.HspSolicId).HasMaxLength(30).IsUnicode(false).HasColumnName("HSP_SOLIC_ID");
            entity.Property(e => e.HspSolicNome).HasMaxLength(100).IsUnicode(false).HasColumnName("HSP_SOLIC_NOME");
            entity.Property(e => e.HspSolicTipo).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_SOLIC_TIPO");
            entity.Property(e => e.HspSosTipoatd).HasMaxLength(10).IsUnicode(false).HasColumnName("HSP_SOS_TIPOATD");
            // Source of hsp_stat_idx: a one-character fixed-length status column, so each row
            // carries exactly one non-Unicode character.
            entity.Property(e => e.HspStat).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_STAT");
            entity.Property(e => e.HspStrCod).HasMaxLength(3).IsUnicode(false).IsFixedLength().HasColumnName("HSP_STR_COD");
            // char(14): a shorter value is padded with trailing spaces up to 14 characters.
            entity.Property(e => e.HspSusCritCpfGestor).HasMaxLength(14).IsUnicode(false).IsFixedLength().HasColumnName("HSP_SUS_CRIT_CPF_GESTOR");
            entity.Property(e => e.HspSusCritDthrGestor).HasColumnType("datetime").HasColumnName("HSP_SUS_CRIT_DTHR_GESTOR");
            entity.Property(e => e.HspSusCritGestor).HasMaxLength(10).IsUnicode(false).HasColumnName("HSP_SUS_CRIT_GESTOR");
            entity.Property(e => e.HspSusDiasFora).HasColumnName("HSP_SUS_DIAS_FORA");
            entity.Property(e => e.HspSusGestanteRisco).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_SUS_GESTANTE_RISCO");
            entity.Property(e => e.HspSusIdadeGestacional).HasColumnName("HSP_SUS_IDADE_GESTACIONAL");
            entity.Property(e => e.HspSusInfecHosp).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_SUS_INFEC_HOSP");
            entity.Property(e => e.HspSusMetContraceptivo).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("HSP_SUS_MET_CONTRACEPTIVO");
            entity.Property(e => e.HspSusMetContraceptivo2).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("HSP_SUS_MET_CONTRACEPTIVO_2");
            entity.Property(e => e.HspSusPesoAoNascer).HasColumnName("HSP_SUS_PESO_AO_NASCER");
            entity.Property(e => e.HspSusQtCesarea).HasColumnName("HSP_SUS_QT_CESAREA");
            entity.Property(e => e.HspSusQtFilhos).HasColumnName("HSP_SUS_QT_FILHOS");
            entity.Property(e => e.HspSusQtPartoNormal).HasColumnName("HSP_SUS_QT_PARTO_NORMAL");
            entity.Property(e => e.HspSusSisprenatal).HasMaxLength(20).IsUnicode(false).HasColumnName("HSP_SUS_SISPRENATAL");
            entity.Property(e => e.HspTamIndCurativo).HasMaxLength(1).IsUnicode(false).HasColumnName("HSP_TAM_IND_CURATIVO");
            entity.Property(e => e.HspTipo).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TIPO");
            // char(1) with database default "I": a row inserted with HspTipoAudit null is stored
            // as "I". Because the default only applies when EF Core omits the column, an explicit
            // non-null value always wins.
            entity.Property(e => e.HspTipoAudit).HasMaxLength(1).IsUnicode(false).HasDefaultValue("I").IsFixedLength().HasColumnName("HSP_TIPO_AUDIT");
            entity.Property(e => e.HspTissIndicClinica).HasMaxLength(255).IsUnicode(false).HasColumnName("HSP_TISS_INDIC_CLINICA");
            entity.Property(e => e.HspTissIobAborto).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_ABORTO");
            entity.Property(e => e.HspTissIobBaixoPeso).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_BAIXO_PESO");
            entity.Property(e => e.HspTissIobComplicN).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_COMPLIC_N");
            entity.Property(e => e.HspTissIobComplicP).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_COMPLIC_P");
            entity.Property(e => e.HspTissIobEmGest).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_EM_GEST");
            entity.Property(e => e.HspTissIobNormal).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_NORMAL");
            entity.Property(e => e.HspTissIobPartoC).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_PARTO_C");
            entity.Property(e => e.HspTissIobRnSala).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_RN_SALA");
            entity.Property(e => e.HspTissIobTranst).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_IOB_TRANST");
            entity.Property(e => e.HspTissObitoMulher).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_OBITO_MULHER");
            entity.Property(e => e.HspTissObs).HasMaxLength(255).IsUnicode(false).HasColumnName("HSP_TISS_OBS");
            entity.Property(e => e.HspTissTipoSaida).HasMaxLength(2).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_TIPO_SAIDA");
            // char(10): a value such as "SP" is stored and read back padded to ten characters with
            // eight trailing spaces.
            entity.Property(e => e.HspTissTpGuia).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TISS_TP_GUIA");
            entity.Property(e => e.HspTpa).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TPA");
            entity.Property(e => e.HspTrakCriticidade).HasMaxLength(100).IsUnicode(false).HasColumnName("HSP_TRAK_CRITICIDADE");
            entity.Property(e => e.HspTrakIndRnConfirmado).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TRAK_IND_RN_CONFIRMADO");
            entity.Property(e => e.HspTrakMigracao).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TRAK_MIGRACAO");
            entity.Property(e => e.HspTrakOrtopedia).HasMaxLength(20).IsUnicode(false).HasColumnName("HSP_TRAK_ORTOPEDIA");
            // Column behind hsp_trak_passagem_idx: variable length up to 100 non-Unicode
            // characters, so values are stored without padding.
            entity.Property(e => e.HspTrakPassagem).HasMaxLength(100).IsUnicode(false).HasColumnName("HSP_TRAK_PASSAGEM");
            entity.Property(e => e.HspTrakPsvAtend).HasColumnName("HSP_TRAK_PSV_ATEND");
            entity.Property(e => e.HspTrakTamAloca).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TRAK_TAM_ALOCA");
            entity.Property(e => e.HspTransfDestino).HasMaxLength(100).IsUnicode(false).HasColumnName("HSP_TRANSF_DESTINO");
            entity.Property(e => e.HspTratInt).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TRAT_INT");
            entity.Property(e => e.HspTratLib).HasMaxLength(1).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TRAT_LIB");
            entity.Property(e => e.HspTratLibDthr).HasColumnType("datetime").HasColumnName("HSP_TRAT_LIB_DTHR");
            entity.Property(e => e.HspTratLibUsrLogin).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("HSP_TRAT_LIB_USR_LOGIN");
            // Only the column name is configured, so the numeric type and any precision follow the
            // provider's default for the property's CLR type.
            entity.Property(e => e.HspTratValor).HasColumnName("HSP_TRAT_VALOR");
            entity.Property(e => e.HspUpgradeJust).HasMaxLength(100).IsUnicode(false).HasColumnName("HSP_UPGRADE_JUST");
            entity.Property(e => e.HspUpgradeJustUsr).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("HSP_UPGRADE_JUST_USR");
            entity.Property(e => e.HspUsrAdm).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("HSP_USR_ADM");
            entity.Property(e => e.HspUsrAlta).HasMaxLength(10).IsUnicode(false).IsFixedLength().HasColumnName("HSP_USR_ALTA");
            // Last mapping in the callback: varchar(20) named in lowercase, like the other
            // lowercase names above, and it must match the table column as spelled.
            entity.Property(e => e.HspUtc).HasMaxLength(20).IsUnicode(false).HasColumnName("hsp_utc");
        });
    }
}
