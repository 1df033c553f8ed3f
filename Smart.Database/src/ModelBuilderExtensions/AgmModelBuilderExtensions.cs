/*
 * Maps the Agm entity onto the AGM table for Entity Framework Core. It sets a four-column
 * composite key, seven named secondary indexes, a column name and often a store type for each
 * property, and the foreign-key relationships to other entities. The two ConfigureAgm overloads
 * only forward to Configure, and the parameterless one passes "image" as the binary type.
 * Configure does all of its work inside one modelBuilder.Entity<Agm> callback, so it has to run
 * while the model is still being built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Smart.Database.Models;

namespace Smart.Database.ModelBuilderExtensions;

/// <summary>
/// Static holder with no fields or state; its methods only add configuration for the Agm entity
/// type to the ModelBuilder they are given.
/// </summary>
public static class AgmModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point. It supplies "image" as the binary type and otherwise does the
    /// same as the overload below.
    /// </summary>
    public static void ConfigureAgm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets the caller choose the binary type string, which is passed to Configure without change.
    /// </summary>
    public static void ConfigureAgm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// This is an extension method too, so callers can invoke it directly on a ModelBuilder, and
    /// both ConfigureAgm overloads end here. Every setting below is made inside the single
    /// Entity&lt;Agm&gt; callback, so all of them apply to the same entity type.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Agm>(entity =>
        {
            // The primary key spans four columns in this order: AgmMed, AgmLoc, AgmHini, AgmExt.
            // Only the full combination must be unique, so two rows may share AgmMed, AgmLoc and
            // AgmHini if their AgmExt values differ. Key lookups such as DbSet.Find take the four
            // values in this same order. AgmId, mapped further down, is an ordinary column and is
            // not part of the key.
            entity.HasKey(e => new { e.AgmMed, e.AgmLoc, e.AgmHini, e.AgmExt }).HasName("pk_agm");

            // The table name is used exactly as written in generated SQL.
            entity.ToTable("AGM");

            // The second argument is the index name in the database. Column order inside a
            // composite index matters. agm_cnv_idx serves filters on AgmCnvCod alone, or on
            // AgmCnvCod together with AgmHini, but not filters on AgmHini alone; agm_hini_idx
            // covers that case.
            entity.HasIndex(e => new { e.AgmCnvCod, e.AgmHini }, "agm_cnv_idx");

            entity.HasIndex(e => e.AgmConfirmDthr, "agm_confirm_dt_idx");

            entity.HasIndex(e => e.AgmDtmrc, "agm_dtmrc_idx");

            entity.HasIndex(e => e.AgmHini, "agm_hini_idx");

            // With AgmLoc as the leading column here, EF Core's convention adds no separate index
            // for the agm_loc_fk foreign key. The same applies to AgmCnvCod, covered by
            // agm_cnv_idx, to AgmPac, covered by agm_pac_idx, and to AgmMed, which leads the
            // primary key. Foreign keys without such a covering index get an index by convention.
            entity.HasIndex(e => new { e.AgmLoc, e.AgmHini }, "agm_loc_idx");

            // The three columns are indexed in this order, so the index helps queries that filter
            // on AgmOsmSerie first, then AgmOsmNum, then AgmSmmNum.
            entity.HasIndex(e => new { e.AgmOsmSerie, e.AgmOsmNum, e.AgmSmmNum }, "agm_osm_idx");

            entity.HasIndex(e => e.AgmPac, "agm_pac_idx");

            // When only a column name is given, as here, the store type comes from the provider's
            // default mapping for the property's CLR type.
            entity.Property(e => e.AgmMed).HasColumnName("AGM_MED");
            // HasMaxLength(n) combined with IsUnicode(false) and IsFixedLength() describes a
            // fixed-length, non-Unicode character column of n characters, here char(3).
            // Fixed-length character columns pad shorter values with trailing spaces, so a
            // two-character value comes back three characters long. Comparisons against these
            // values may need to allow for the padding.
            entity.Property(e => e.AgmLoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_LOC");

            // Pins the store type to datetime instead of the provider's default for the CLR type.
            // AgmHini sits in the key and is the trailing column of agm_cnv_idx and agm_loc_idx.
            entity.Property(e => e.AgmHini).HasColumnType("datetime").HasColumnName("AGM_HINI");
            entity.Property(e => e.AgmExt)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_EXT");

            entity.Property(e => e.AgmAceiteTermoData)
                .HasColumnType("datetime")
                .HasColumnName("agm_aceite_termo_data");

            entity.Property(e => e.AgmAceiteTermoDataSala)
                .HasColumnType("datetime")
                .HasColumnName("agm_aceite_termo_data_sala");

            entity.Property(e => e.AgmAceiteTermoIp)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_aceite_termo_ip");

            entity.Property(e => e.AgmAceiteTermoIpSala)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_aceite_termo_ip_sala");

            entity.Property(e => e.AgmAdpCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_ADP_COD");

            entity.Property(e => e.AgmAdpTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_ADP_TIPO");

            entity.Property(e => e.AgmAgmPrxId).HasColumnName("AGM_AGM_PRX_ID");
            entity.Property(e => e.AgmAgmQstId).HasColumnName("agm_agm_qst_id");
            entity.Property(e => e.AgmApgCod).HasColumnName("agm_apg_cod");

            // numeric(6, 0) holds whole numbers of up to six digits, so the largest value is
            // 999999. The database rejects a seven-digit value when it is saved.
            entity.Property(e => e.AgmApqCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_APQ_COD");

            entity.Property(e => e.AgmApqQstCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_APQ_QST_COD");

            entity.Property(e => e.AgmAsvId).HasColumnName("agm_asv_id");

            entity.Property(e => e.AgmAtend)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_ATEND");

            entity.Property(e => e.AgmAux).HasColumnName("AGM_AUX");

            entity.Property(e => e.AgmBaiCdeCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_BAI_CDE_COD");

            entity.Property(e => e.AgmBaiCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_BAI_COD");

            // HasDefaultValue("N") makes "N" the database default for this column. If the property
            // still holds its CLR default, null for a string, EF Core leaves the column out of the
            // INSERT and the database fills in "N". An explicitly set value is sent as it is.
            entity.Property(e => e.AgmBcsIndConsulta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("AGM_BCS_IND_CONSULTA");

            entity.Property(e => e.AgmBcsPlataforma)
                .HasMaxLength(100)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_BCS_PLATAFORMA");

            // Unlike AgmBcsPlataforma just above, this column does not call IsFixedLength. It is
            // therefore a variable-length column of up to 100 characters, and its values are
            // stored without padding.
            entity.Property(e => e.AgmBcsPlataformaSistOpe)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("agm_bcs_plataforma_sist_ope");

            // numeric(10, 0) allows whole numbers of up to ten digits, a maximum of 9999999999.
            entity.Property(e => e.AgmBcsPreAgmProt)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("AGM_BCS_PRE_AGM_PROT");

            entity.Property(e => e.AgmBcsSmkCodTaxa)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_bcs_smk_cod_taxa");

            entity.Property(e => e.AgmBcsSmkTipoTaxa)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_bcs_smk_tipo_taxa");

            // numeric(5, 2) has five digits in total, two of them after the decimal point, so the
            // range tops out at 999.99. A value such as 12.345 cannot be stored with its third
            // decimal place, and 1000.00 does not fit at all.
            entity.Property(e => e.AgmBcsVlrTxColeta)
                .HasColumnType("numeric(5, 2)")
                .HasColumnName("agm_bcs_vlr_tx_coleta");

            entity.Property(e => e.AgmBloqObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("agm_bloq_obs");

            entity.Property(e => e.AgmBlqDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("AGM_BLQ_DTHR_INI");

            entity.Property(e => e.AgmBlqPsvCod).HasColumnName("AGM_BLQ_PSV_COD");

            entity.Property(e => e.AgmCancDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_CANC_DTHR");

            entity.Property(e => e.AgmCancGrSesId).HasColumnName("AGM_CANC_GR_SES_ID");

            entity.Property(e => e.AgmCancMaquina)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("AGM_CANC_MAQUINA");

            entity.Property(e => e.AgmCancMotCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CANC_MOT_COD");

            entity.Property(e => e.AgmCancMotTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CANC_MOT_TIPO");

            entity.Property(e => e.AgmCancObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_CANC_OBS");

            entity.Property(e => e.AgmCancProc)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("AGM_CANC_PROC");

            entity.Property(e => e.AgmCancProtocoloId).HasColumnName("AGM_CANC_PROTOCOLO_ID");

            entity.Property(e => e.AgmCancUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CANC_USR_LOGIN");

            entity.Property(e => e.AgmCapNum).HasColumnName("AGM_CAP_NUM");

            entity.Property(e => e.AgmCep)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("agm_cep");

            entity.Property(e => e.AgmCirIndUti)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CIR_IND_UTI");

            entity.Property(e => e.AgmCirQtBolsaSangue)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_CIR_QT_BOLSA_SANGUE");

            entity.Property(e => e.AgmCirTipoBolsa)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CIR_TIPO_BOLSA");

            entity.Property(e => e.AgmCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CNV_COD");

            entity.Property(e => e.AgmCodBoaconsulta)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("agm_cod_boaconsulta");

            entity.Property(e => e.AgmCodExterno)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("AGM_COD_EXTERNO");

            entity.Property(e => e.AgmCodigoAgrupador).HasColumnName("AGM_CODIGO_AGRUPADOR");

            entity.Property(e => e.AgmColetaDomiciliarEndereco)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("agm_coleta_domiciliar_endereco");

            entity.Property(e => e.AgmConfFDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_CONF_F_DTHR");

            entity.Property(e => e.AgmConfFMoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONF_F_MOC");

            entity.Property(e => e.AgmConfFObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_CONF_F_OBS");

            entity.Property(e => e.AgmConfFUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONF_F_USR");

            entity.Property(e => e.AgmConfirmDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_CONFIRM_DTHR");

            entity.Property(e => e.AgmConfirmMoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONFIRM_MOC");

            entity.Property(e => e.AgmConfirmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_CONFIRM_OBS");

            entity.Property(e => e.AgmConfirmStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONFIRM_STAT");

            entity.Property(e => e.AgmConfirmUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONFIRM_USR");

            entity.Property(e => e.AgmContatoDiaPref)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONTATO_DIA_PREF");

            entity.Property(e => e.AgmContatoHorFim)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONTATO_HOR_FIM");

            entity.Property(e => e.AgmContatoHorIni)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONTATO_HOR_INI");

            entity.Property(e => e.AgmCtf)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CTF");

            entity.Property(e => e.AgmDtUltConsulRestr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DT_ULT_CONSUL_RESTR");

            entity.Property(e => e.AgmDthrGrupo)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DTHR_GRUPO");

            entity.Property(e => e.AgmDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DTHR_REG");

            entity.Property(e => e.AgmDthrRegIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGM_DTHR_REG_IND_VERAO");

            entity.Property(e => e.AgmDthrRegUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("AGM_DTHR_REG_UTC");

            entity.Property(e => e.AgmDtmrc)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DTMRC");

            entity.Property(e => e.AgmDtmrcDigit)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DTMRC_DIGIT");

            entity.Property(e => e.AgmEmailDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_EMAIL_DTHR");

            entity.Property(e => e.AgmEmailDthrAsv)
                .HasColumnType("datetime")
                .HasColumnName("agm_email_dthr_asv");

            entity.Property(e => e.AgmEmailUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_EMAIL_USR_LOGIN");

            entity.Property(e => e.AgmEspCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_esp_cod");

            entity.Property(e => e.AgmFleDthrChegada)
                .HasColumnType("datetime")
                .HasColumnName("AGM_FLE_DTHR_CHEGADA");

            entity.Property(e => e.AgmFleStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_FLE_STR_COD");

            entity.Property(e => e.AgmGrSesId).HasColumnName("AGM_GR_SES_ID");

            // This is a variable-length non-Unicode column of up to 168 characters. Longer values
            // are rejected by the database on save. AgmGradeCanc and AgmGradeMarc below use the
            // same size.
            entity.Property(e => e.AgmGradeBloq)
                .HasMaxLength(168)
                .IsUnicode(false)
                .HasColumnName("AGM_GRADE_BLOQ");

            entity.Property(e => e.AgmGradeCanc)
                .HasMaxLength(168)
                .IsUnicode(false)
                .HasColumnName("AGM_GRADE_CANC");

            entity.Property(e => e.AgmGradeMarc)
                .HasMaxLength(168)
                .IsUnicode(false)
                .HasColumnName("AGM_GRADE_MARC");

            entity.Property(e => e.AgmHfim)
                .HasColumnType("datetime")
                .HasColumnName("AGM_HFIM");

            entity.Property(e => e.AgmHonSeq)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("AGM_HON_SEQ");

            entity.Property(e => e.AgmId).HasColumnName("AGM_ID");

            entity.Property(e => e.AgmIndAceiteTermo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_aceite_termo");

            entity.Property(e => e.AgmIndAceiteTermoSala)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_aceite_termo_sala");

            // Variable length of up to five characters, while most other indicator columns here
            // are fixed-length single characters.
            entity.Property(e => e.AgmIndChegada)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("agm_ind_chegada");

            // The second column with a database default of "N". The rule above applies: a null
            // property value on insert lets the database supply "N".
            entity.Property(e => e.AgmIndCompromisso)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("AGM_IND_COMPROMISSO");

            entity.Property(e => e.AgmIndDocValid)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_doc_valid");

            entity.Property(e => e.AgmIndEnvioAol)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_IND_ENVIO_AOL");

            entity.Property(e => e.AgmIndOlho)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_IND_OLHO");

            // The third and last column with a database default of "N". The other one-character
            // indicator columns in this mapping have no default configured.
            entity.Property(e => e.AgmIndOpme)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("AGM_IND_OPME");

            entity.Property(e => e.AgmIndSms)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_IND_SMS");

            entity.Property(e => e.AgmIndTeleconsulta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_teleconsulta");

            entity.Property(e => e.AgmIndUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_urg");

            entity.Property(e => e.AgmIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_IND_VERAO");

            entity.Property(e => e.AgmIndVeraoDigit)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGM_IND_VERAO_DIGIT");

            entity.Property(e => e.AgmMaquina)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("AGM_MAQUINA");

            entity.Property(e => e.AgmMedPref).HasColumnName("agm_med_pref");

            // Ten whole digits, the same shape as AgmBcsPreAgmProt and AgmReservaProt.
            entity.Property(e => e.AgmNum)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("AGM_NUM");

            entity.Property(e => e.AgmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_OBS");

            // The store type is given directly as text and no maximum length is set, unlike
            // AgmObs, which is limited to 255 characters.
            entity.Property(e => e.AgmObs2)
                .HasColumnType("text")
                .HasColumnName("AGM_OBS2");

            entity.Property(e => e.AgmObsClinica)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_OBS_CLINICA");

            entity.Property(e => e.AgmOrpNum).HasColumnName("agm_orp_num");

            entity.Property(e => e.AgmOsmNum).HasColumnName("AGM_OSM_NUM");

            entity.Property(e => e.AgmOsmSerie).HasColumnName("AGM_OSM_SERIE");

            entity.Property(e => e.AgmPac).HasColumnName("AGM_PAC");

            entity.Property(e => e.AgmPacNome)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("AGM_PAC_NOME");

            entity.Property(e => e.AgmPayloadId).HasColumnName("agm_payload_id");

            entity.Property(e => e.AgmPln)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_pln");

            entity.Property(e => e.AgmProc)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("AGM_PROC");

            entity.Property(e => e.AgmProtocoloServ).HasColumnName("agm_protocolo_serv");

            entity.Property(e => e.AgmPsvSolic).HasColumnName("AGM_PSV_SOLIC");

            entity.Property(e => e.AgmPsvSolic2).HasColumnName("AGM_PSV_SOLIC_2");

            entity.Property(e => e.AgmPsvSolic3).HasColumnName("AGM_PSV_SOLIC_3");

            entity.Property(e => e.AgmQuimioLibDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_QUIMIO_LIB_DTHR");

            entity.Property(e => e.AgmQuimioLibStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_QUIMIO_LIB_STAT");

            entity.Property(e => e.AgmQuimioLibUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_QUIMIO_LIB_USR");

            entity.Property(e => e.AgmQuimioObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_QUIMIO_OBS");

            entity.Property(e => e.AgmRec).HasColumnName("AGM_REC");

            entity.Property(e => e.AgmReservaProt)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("AGM_RESERVA_PROT");

            entity.Property(e => e.AgmSerieAgrupador).HasColumnName("AGM_SERIE_AGRUPADOR");

            entity.Property(e => e.AgmSmk)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_SMK");

            entity.Property(e => e.AgmSmmNum).HasColumnName("AGM_SMM_NUM");

            entity.Property(e => e.AgmStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_STAT");

            // Fixed-length char(10), so a status shorter than ten characters is read back padded
            // with spaces up to ten.
            entity.Property(e => e.AgmStatDomiciliar)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_stat_domiciliar");

            entity.Property(e => e.AgmStatusRevisao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_status_revisao");

            entity.Property(e => e.AgmStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_STR_COD");

            entity.Property(e => e.AgmTokenDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_TOKEN_DTHR");

            entity.Property(e => e.AgmTpsmk)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_TPSMK");

            entity.Property(e => e.AgmTrakPassagem)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("AGM_TRAK_PASSAGEM");

            // The column name mixes upper- and lower-case letters and is used verbatim in
            // generated SQL. numeric(10, 2) allows eight digits before the point and two after, up
            // to 99999999.99.
            entity.Property(e => e.AgmTxServDomiciliar)
                .HasColumnType("numeric(10, 2)")
                .HasColumnName("agm_txServDomiciliar");

            entity.Property(e => e.AgmUsrExterno)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("agm_usr_externo");

            entity.Property(e => e.AgmUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_USR_LOGIN");

            entity.Property(e => e.AgmUsuarioValidador)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("agm_usuario_validador");

            entity.Property(e => e.AgmUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("AGM_UTC");

            entity.Property(e => e.AgmUtcDigit)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("AGM_UTC_DIGIT");

            entity.Property(e => e.AgmUtcIso)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("AGM_UTC_ISO");

            // numeric(14, 4) keeps four decimal places and ten integer digits, up to
            // 9999999999.9999. A value of 12.5 is stored as 12.5000.
            entity.Property(e => e.AgmValor)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("AGM_VALOR");

            // The last scalar property mapping. Only relationships follow.
            entity.Property(e => e.AgmEmpCodPrj).HasColumnName("agm_emp_cod_prj");

            // Each relationship names the navigation, its inverse collection, the foreign-key
            // property and the constraint name. Several foreign keys (AgmAux, AgmMed,
            // AgmPsvSolic2, AgmPsvSolic3 and the user-login columns) each get their own inverse
            // collection, which keeps EF Core from merging or mispairing them. Where OnDelete is
            // not called, as here, EF Core's convention applies: cascade when the foreign-key
            // property is required, ClientSetNull when it is optional.
            entity.HasOne(d => d.AgmAuxNavigation).WithMany(p => p.AgmAgmAuxNavigations)
                .HasForeignKey(d => d.AgmAux)
                .HasConstraintName("agm_psv1_fk");

            entity.HasOne(d => d.AgmCancUsrLoginNavigation).WithMany(p => p.AgmAgmCancUsrLoginNavigations)
                .HasForeignKey(d => d.AgmCancUsrLogin)
                .HasConstraintName("agm_cusr_fk");

            // Points to the same inverse collection name, Agms, as several other relationships
            // below; each of those belongs to a different principal entity type.
            entity.HasOne(d => d.AgmCnvCodNavigation).WithMany(p => p.Agms)
                .HasForeignKey(d => d.AgmCnvCod)
                .HasConstraintName("agm_cnv_fk");

            entity.HasOne(d => d.AgmConfirmUsrNavigation).WithMany(p => p.AgmAgmConfirmUsrNavigations)
                .HasForeignKey(d => d.AgmConfirmUsr)
                .HasConstraintName("agm_usr_fk");

            // ClientSetNull means that when the referenced row is deleted, EF Core sets AgmLoc to
            // null only on Agm entities it is tracking. The database constraint is created without
            // cascading, so untracked dependent rows are not changed by EF Core.
            entity.HasOne(d => d.AgmLocNavigation).WithMany(p => p.Agms)
                .HasForeignKey(d => d.AgmLoc)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_loc_fk");

            // Same delete behaviour as agm_loc_fk. The foreign key here is AgmMed, which is also
            // the leading key column.
            entity.HasOne(d => d.AgmMedNavigation).WithMany(p => p.AgmAgmMedNavigations)
                .HasForeignKey(d => d.AgmMed)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_psv_fk");

            // Also ClientSetNull. Deleting a referenced patient row does not cascade to AGM rows
            // in the database.
            entity.HasOne(d => d.AgmPacNavigation).WithMany(p => p.Agms)
                .HasForeignKey(d => d.AgmPac)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_pac_fk");

            entity.HasOne(d => d.AgmPsvSolic2Navigation).WithMany(p => p.AgmAgmPsvSolic2Navigations)
                .HasForeignKey(d => d.AgmPsvSolic2)
                .HasConstraintName("AGM_PSV2_FK");

            entity.HasOne(d => d.AgmPsvSolic3Navigation).WithMany(p => p.AgmAgmPsvSolic3Navigations)
                .HasForeignKey(d => d.AgmPsvSolic3)
                .HasConstraintName("AGM_PSV3_FK");

            entity.HasOne(d => d.AgmStrCodNavigation).WithMany(p => p.Agms)
                .HasForeignKey(d => d.AgmStrCod)
                .HasConstraintName("agm_str_fk");

            // Of the three user-login relationships, this is the only one given an explicit delete
            // behaviour. The other two follow the convention described above.
            entity.HasOne(d => d.AgmUsrLoginNavigation).WithMany(p => p.AgmAgmUsrLoginNavigations)
                .HasForeignKey(d => d.AgmUsrLogin)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_usr_fk2");

            // The foreign key is the pair (AgmTpsmk, AgmSmk), a char(1) and a char(8) column,
            // matched by position to the principal's key, so this order must follow the order of
            // Smk's key. EF Core treats the relationship as absent whenever either of the two
            // values is null.
            entity.HasOne(d => d.Smk).WithMany(p => p.Agms)
                .HasForeignKey(d => new { d.AgmTpsmk, d.AgmSmk })
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_smk_fk");
        });
    }
}
