/*
 * Describes to EF Core how the Agm entity maps onto the AGM table. Each public method ends in the
 * same call to modelBuilder.Entity<Agm>, whose lambda declares the composite primary key, the
 * column names, the named indexes, the column types, lengths and defaults, and then the
 * foreign-key relationships. Nothing here runs per query: the settings become model metadata that
 * EF reads when it builds SQL, change-tracks entities and generates migrations. It must be called
 * on a ModelBuilder before that model is finalized. Calling it twice on the same builder applies
 * the same settings again, and the later values replace the earlier ones.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Configura o mapeamento da entidade <see cref="Agm"/>.
/// <c>ConfigureAgm()</c> sem argumento usa <c>"image"</c>.
/// </summary>
public static class AgmModelBuilderExtensions
{
    /// <summary>
    /// Extension entry point with no type argument: it forwards a fixed binary type name to
    /// Configure, so the resulting mapping is the same as calling the two-argument overload with
    /// that value.
    /// </summary>
    public static void ConfigureAgm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Lets the caller pick the binary column type name; it only forwards to Configure, adding no
    /// logic of its own.
    /// </summary>
    public static void ConfigureAgm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Holds the mapping that both ConfigureAgm overloads share. It is public and is also an
    /// extension method, so modelBuilder.Configure(tipo) produces the same result as
    /// modelBuilder.ConfigureAgm(tipo).
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // EF runs the lambda right away against the single EntityTypeBuilder for Agm. Every call
        // inside it adds to that one entity's configuration, so the order of property, index and
        // relationship calls within the lambda does not change the final model.
        modelBuilder.Entity<Agm>(entity =>
        {
            // The four key properties form the primary key in this order, and the constraint is
            // named pk_agm. A lookup such as Find must pass the values in the same order: AgmMed,
            // AgmLoc, AgmHini, AgmExt. Two rows may share any three of these values but not all
            // four.
            entity.HasKey(e => new { e.AgmMed, e.AgmLoc, e.AgmHini, e.AgmExt }).HasName("pk_agm");
            // Properties given only a column name get their store type and nullability from the
            // CLR property type in the entity. Changing a property's C# type therefore changes the
            // mapped column type.
            entity.Property(e => e.AgmPacReg).HasColumnName("AGM_PAC_REG");
            entity.Property(e => e.PlanoCod).HasColumnName("PLANO_COD");
            entity.Property(e => e.AgmMatriculaFle).HasColumnName("AGM_MATRICULA_FLE");
            entity.Property(e => e.AgmReg).HasColumnName("AGM_REG");
            entity.Property(e => e.AgmDthrFim).HasColumnName("AGM_DTHR_FIM");
            entity.Property(e => e.AgmDthrConfirmada).HasColumnName("AGM_DTHR_CONFIRMADA");
            entity.Property(e => e.AgmDthrChegada).HasColumnName("AGM_DTHR_CHEGADA");
            entity.Property(e => e.AgmDthrAtend).HasColumnName("AGM_DTHR_ATEND");
            entity.Property(e => e.AgmCenagPacFle).HasColumnName("AGM_CENAG_PAC_FLE");
            entity.Property(e => e.AgmDthrIni).HasColumnName("AGM_DTHR_INI");
            entity.Property(e => e.Agm_etp).HasColumnName("AGM_ETP");
            entity.Property(e => e.AgmCrtId).HasColumnName("AGM_CRT_ID");
            entity.Property(e => e.AgmUsrIns).HasColumnName("AGM_USR_INS");
            entity.Property(e => e.Agm_cod).HasColumnName("AGM_COD");
            entity.Property(e => e.AgmDthr).HasColumnName("AGM_DTHR");
            entity.Property(e => e.AgmAgeNumero).HasColumnName("AGM_AGE_NUMERO");

            // Column, index and constraint names below all refer to this table.
            entity.ToTable("AGM");

            // Composite index with AgmCnvCod first. A filter on AgmCnvCod, or on AgmCnvCod plus
            // AgmHini, can seek on it. A filter on AgmHini alone cannot; agm_hini_idx handles that
            // case.
            entity.HasIndex(e => new { e.AgmCnvCod, e.AgmHini }, "agm_cnv_idx");

            // Every HasIndex call here creates a non-unique index, because none of them calls
            // IsUnique, so duplicate values are allowed.
            entity.HasIndex(e => e.AgmConfirmDthr, "agm_confirm_dt_idx");

            entity.HasIndex(e => e.AgmDtmrc, "agm_dtmrc_idx");

            // AgmHini is the third primary-key column, so the key cannot seek on it by itself.
            // This single-column index serves range filters on AgmHini across all AgmMed and
            // AgmLoc values.
            entity.HasIndex(e => e.AgmHini, "agm_hini_idx");

            // Puts AgmLoc first, then AgmHini. This serves filters on a single AgmLoc together
            // with an AgmHini range, which the primary key cannot do because its first column is
            // AgmMed.
            entity.HasIndex(e => new { e.AgmLoc, e.AgmHini }, "agm_loc_idx");

            // Three-column index. A query benefits only when it filters on AgmOsmSerie, optionally
            // followed by AgmOsmNum and then AgmSmmNum, in that order.
            entity.HasIndex(e => new { e.AgmOsmSerie, e.AgmOsmNum, e.AgmSmmNum }, "agm_osm_idx");

            // AgmPac is also the foreign key for agm_pac_fk below, so this index supports joins
            // and lookups from the referenced row back to its Agm rows.
            entity.HasIndex(e => e.AgmPac, "agm_pac_idx");

            // AgmMed is the first primary-key column and also the foreign key for agm_psv_fk. Its
            // column name is set here, after HasKey, which makes no difference because all
            // configuration lands on the same builder.
            entity.Property(e => e.AgmMed).HasColumnName("AGM_MED");
            // MaxLength 3 with IsUnicode(false) and IsFixedLength maps to char(3) in SQL Server
            // terms. The database pads shorter values with spaces, so "A" is stored and read back
            // as "A  ". The column is part of the key, so the padded form is what identifies the
            // row.
            entity
                .Property(e => e.AgmLoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_LOC");
            // In SQL Server, datetime rounds the time to .000, .003 or .007 seconds, so a time
            // ending in .001 s is read back ending in .000. Its range also starts far later than
            // DateTime.MinValue, so an unset non-nullable DateTime fails on save. This matters
            // here because AgmHini is part of the key.
            entity
                .Property(e => e.AgmHini)
                .HasColumnType("datetime")
                .HasColumnName("AGM_HINI");
            // Last of the four key columns, also char(3). Two values that differ only in trailing
            // spaces end up as the same stored value.
            entity
                .Property(e => e.AgmExt)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_EXT");
            entity
                .Property(e => e.AgmAceiteTermoData)
                .HasColumnType("datetime")
                .HasColumnName("agm_aceite_termo_data");
            entity
                .Property(e => e.AgmAceiteTermoDataSala)
                .HasColumnType("datetime")
                .HasColumnName("agm_aceite_termo_data_sala");
            entity
                .Property(e => e.AgmAceiteTermoIp)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_aceite_termo_ip");
            entity
                .Property(e => e.AgmAceiteTermoIpSala)
                .HasMaxLength(15)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_aceite_termo_ip_sala");
            entity
                .Property(e => e.AgmAdpCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_ADP_COD");
            entity
                .Property(e => e.AgmAdpTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_ADP_TIPO");
            entity.Property(e => e.AgmAgmPrxId).HasColumnName("AGM_AGM_PRX_ID");
            entity
                .Property(e => e.AgmAgmQstId)
                .HasColumnName("agm_agm_qst_id");
            entity.Property(e => e.AgmApgCod).HasColumnName("agm_apg_cod");
            // numeric(6, 0) holds whole numbers of up to six digits, from -999999 to 999999. A
            // larger value makes the database reject the insert or update.
            entity
                .Property(e => e.AgmApqCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_APQ_COD");
            entity
                .Property(e => e.AgmApqQstCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_APQ_QST_COD");
            entity.Property(e => e.AgmAsvId).HasColumnName("agm_asv_id");
            entity
                .Property(e => e.AgmAtend)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_ATEND");
            entity.Property(e => e.AgmAux).HasColumnName("AGM_AUX");
            entity
                .Property(e => e.AgmBaiCdeCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_BAI_CDE_COD");
            entity
                .Property(e => e.AgmBaiCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_BAI_COD");
            // HasDefaultValue makes EF leave the column out of the INSERT when the property still
            // holds its CLR default, null for a string. The database then stores "N" and EF reads
            // that value back into the entity. A property explicitly set to null is therefore
            // saved as "N".
            entity
                .Property(e => e.AgmBcsIndConsulta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("AGM_BCS_IND_CONSULTA");
            // Unlike most long text columns here, this one is fixed length. A 10-character value
            // is stored as char(100) and read back with 90 trailing spaces, so callers comparing
            // in memory may need to trim.
            entity
                .Property(e => e.AgmBcsPlataforma)
                .HasMaxLength(100)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_BCS_PLATAFORMA");
            // Same length as the previous column but without IsFixedLength, so it maps to
            // varchar(100) and values come back exactly as saved, with no padding.
            entity
                .Property(e => e.AgmBcsPlataformaSistOpe)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("agm_bcs_plataforma_sist_ope");
            // numeric(10, 0) holds whole numbers of up to ten digits, so 9999999999 is the largest
            // value that fits.
            entity
                .Property(e => e.AgmBcsPreAgmProt)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("AGM_BCS_PRE_AGM_PROT");
            entity
                .Property(e => e.AgmBcsSmkCodTaxa)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_bcs_smk_cod_taxa");
            entity
                .Property(e => e.AgmBcsSmkTipoTaxa)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_bcs_smk_tipo_taxa");
            // numeric(5, 2) keeps two decimal places and three integer digits, so 999.99 is the
            // largest value that fits and 1000.00 overflows on save.
            entity
                .Property(e => e.AgmBcsVlrTxColeta)
                .HasColumnType("numeric(5, 2)")
                .HasColumnName("agm_bcs_vlr_tx_coleta");
            // varchar(255): text longer than 255 characters is not cut short by EF; the database
            // reports an error on save instead.
            entity
                .Property(e => e.AgmBloqObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("agm_bloq_obs");
            entity
                .Property(e => e.AgmBlqDthrIni)
                .HasColumnType("datetime")
                .HasColumnName("AGM_BLQ_DTHR_INI");
            entity.Property(e => e.AgmBlqPsvCod).HasColumnName("AGM_BLQ_PSV_COD");
            entity
                .Property(e => e.AgmCancDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_CANC_DTHR");
            entity.Property(e => e.AgmCancGrSesId).HasColumnName("AGM_CANC_GR_SES_ID");
            entity
                .Property(e => e.AgmCancMaquina)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("AGM_CANC_MAQUINA");
            entity
                .Property(e => e.AgmCancMotCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CANC_MOT_COD");
            entity
                .Property(e => e.AgmCancMotTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CANC_MOT_TIPO");
            entity
                .Property(e => e.AgmCancObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_CANC_OBS");
            entity
                .Property(e => e.AgmCancProc)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("AGM_CANC_PROC");
            entity.Property(e => e.AgmCancProtocoloId).HasColumnName("AGM_CANC_PROTOCOLO_ID");
            // char(10) login value that is also the foreign key for agm_cusr_fk. The referenced
            // row must exist unless the value is null.
            entity
                .Property(e => e.AgmCancUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CANC_USR_LOGIN");
            entity
                .Property(e => e.AgmCapNum)
                .HasColumnName("AGM_CAP_NUM");
            entity
                .Property(e => e.AgmCep)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("agm_cep");
            entity
                .Property(e => e.AgmCirIndUti)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CIR_IND_UTI");
            entity
                .Property(e => e.AgmCirQtBolsaSangue)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("AGM_CIR_QT_BOLSA_SANGUE");
            entity
                .Property(e => e.AgmCirTipoBolsa)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CIR_TIPO_BOLSA");
            // char(3) value used three ways: as the leading column of agm_cnv_idx, as the foreign
            // key of agm_cnv_fk, and in the Agms collection on the referenced entity.
            entity
                .Property(e => e.AgmCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CNV_COD");
            entity
                .Property(e => e.AgmCodBoaconsulta)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("agm_cod_boaconsulta");
            entity
                .Property(e => e.AgmCodExterno)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("AGM_COD_EXTERNO");
            entity
                .Property(e => e.AgmCodigoAgrupador)
                .HasColumnName("AGM_CODIGO_AGRUPADOR");
            entity
                .Property(e => e.AgmColetaDomiciliarEndereco)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("agm_coleta_domiciliar_endereco");
            entity
                .Property(e => e.AgmConfFDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_CONF_F_DTHR");
            entity
                .Property(e => e.AgmConfFMoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONF_F_MOC");
            entity
                .Property(e => e.AgmConfFObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_CONF_F_OBS");
            entity
                .Property(e => e.AgmConfFUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONF_F_USR");
            entity
                .Property(e => e.AgmConfirmDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_CONFIRM_DTHR");
            entity
                .Property(e => e.AgmConfirmMoc)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONFIRM_MOC");
            entity
                .Property(e => e.AgmConfirmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_CONFIRM_OBS");
            entity
                .Property(e => e.AgmConfirmStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONFIRM_STAT");
            entity
                .Property(e => e.AgmConfirmUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONFIRM_USR");
            entity
                .Property(e => e.AgmContatoDiaPref)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONTATO_DIA_PREF");
            entity
                .Property(e => e.AgmContatoHorFim)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONTATO_HOR_FIM");
            entity
                .Property(e => e.AgmContatoHorIni)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CONTATO_HOR_INI");
            entity
                .Property(e => e.AgmCtf)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_CTF");
            entity
                .Property(e => e.AgmDtUltConsulRestr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DT_ULT_CONSUL_RESTR");
            entity
                .Property(e => e.AgmDthrGrupo)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DTHR_GRUPO");
            entity
                .Property(e => e.AgmDthrReg)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DTHR_REG");
            // Length 1 without IsFixedLength maps to varchar(1). An empty string stays empty
            // instead of being padded to a single space, as it would be in the char(1) columns
            // around it.
            entity
                .Property(e => e.AgmDthrRegIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGM_DTHR_REG_IND_VERAO");
            entity
                .Property(e => e.AgmDthrRegUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("AGM_DTHR_REG_UTC");
            entity
                .Property(e => e.AgmDtmrc)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DTMRC");
            entity
                .Property(e => e.AgmDtmrcDigit)
                .HasColumnType("datetime")
                .HasColumnName("AGM_DTMRC_DIGIT");
            entity
                .Property(e => e.AgmEmailDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_EMAIL_DTHR");
            entity
                .Property(e => e.AgmEmailDthrAsv)
                .HasColumnType("datetime")
                .HasColumnName("agm_email_dthr_asv");
            entity
                .Property(e => e.AgmEmailUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_EMAIL_USR_LOGIN");
            entity
                .Property(e => e.AgmEspCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_esp_cod");
            entity
                .Property(e => e.AgmFleDthrChegada)
                .HasColumnType("datetime")
                .HasColumnName("AGM_FLE_DTHR_CHEGADA");
            entity
                .Property(e => e.AgmFleStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_FLE_STR_COD");
            entity.Property(e => e.AgmGrSesId).HasColumnName("AGM_GR_SES_ID");
            entity
                .Property(e => e.AgmGradeBloq)
                .HasMaxLength(168)
                .IsUnicode(false)
                .HasColumnName("AGM_GRADE_BLOQ");
            entity
                .Property(e => e.AgmGradeCanc)
                .HasMaxLength(168)
                .IsUnicode(false)
                .HasColumnName("AGM_GRADE_CANC");
            entity
                .Property(e => e.AgmGradeMarc)
                .HasMaxLength(168)
                .IsUnicode(false)
                .HasColumnName("AGM_GRADE_MARC");
            entity
                .Property(e => e.AgmHfim)
                .HasColumnType("datetime")
                .HasColumnName("AGM_HFIM");
            // numeric(8, 0) holds whole numbers up to 99999999.
            entity
                .Property(e => e.AgmHonSeq)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("AGM_HON_SEQ");
            entity.Property(e => e.AgmId).HasColumnName("AGM_ID");
            entity
                .Property(e => e.AgmIndAceiteTermo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_aceite_termo");
            entity
                .Property(e => e.AgmIndAceiteTermoSala)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_aceite_termo_sala");
            entity
                .Property(e => e.AgmIndChegada)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("agm_ind_chegada");
            // Same default rule as AGM_BCS_IND_CONSULTA: a null value on insert is stored as "N"
            // and then read back into the entity.
            entity
                .Property(e => e.AgmIndCompromisso)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("AGM_IND_COMPROMISSO");
            entity
                .Property(e => e.AgmIndDocValid)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_doc_valid");
            entity
                .Property(e => e.AgmIndEnvioAol)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_IND_ENVIO_AOL");
            entity
                .Property(e => e.AgmIndOlho)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_IND_OLHO");
            // Third column with a default of "N". Only these three columns have a database
            // default; every other column receives whatever the entity holds.
            entity
                .Property(e => e.AgmIndOpme)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("AGM_IND_OPME");
            entity
                .Property(e => e.AgmIndSms)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_IND_SMS");
            entity
                .Property(e => e.AgmIndTeleconsulta)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_teleconsulta");
            entity
                .Property(e => e.AgmIndUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_ind_urg");
            entity
                .Property(e => e.AgmIndVerao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_IND_VERAO");
            entity
                .Property(e => e.AgmIndVeraoDigit)
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("AGM_IND_VERAO_DIGIT");
            entity
                .Property(e => e.AgmMaquina)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("AGM_MAQUINA");
            entity.Property(e => e.AgmMedPref).HasColumnName("agm_med_pref");
            // numeric(10, 0) holds whole numbers up to 9999999999.
            entity
                .Property(e => e.AgmNum)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("AGM_NUM");
            entity
                .Property(e => e.AgmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_OBS");
            entity
                .Property(e => e.AgmObsClinica)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_OBS_CLINICA");
            entity.Property(e => e.AgmOrpNum).HasColumnName("agm_orp_num");
            entity.Property(e => e.AgmOsmNum).HasColumnName("AGM_OSM_NUM");
            entity.Property(e => e.AgmOsmSerie).HasColumnName("AGM_OSM_SERIE");
            entity.Property(e => e.AgmPac).HasColumnName("AGM_PAC");
            entity
                .Property(e => e.AgmPacNome)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("AGM_PAC_NOME");
            entity.Property(e => e.AgmPayloadId).HasColumnName("agm_payload_id");
            entity
                .Property(e => e.AgmPln)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_pln");
            entity
                .Property(e => e.AgmProc)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("AGM_PROC");
            entity
                .Property(e => e.AgmProtocoloServ)
                .HasColumnName("agm_protocolo_serv");
            entity.Property(e => e.AgmPsvSolic).HasColumnName("AGM_PSV_SOLIC");
            entity.Property(e => e.AgmPsvSolic2).HasColumnName("AGM_PSV_SOLIC_2");
            entity.Property(e => e.AgmPsvSolic3).HasColumnName("AGM_PSV_SOLIC_3");
            entity
                .Property(e => e.AgmQuimioLibDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_QUIMIO_LIB_DTHR");
            entity
                .Property(e => e.AgmQuimioLibStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_QUIMIO_LIB_STAT");
            entity
                .Property(e => e.AgmQuimioLibUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_QUIMIO_LIB_USR");
            entity
                .Property(e => e.AgmQuimioObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("AGM_QUIMIO_OBS");
            entity.Property(e => e.AgmRec).HasColumnName("AGM_REC");
            entity
                .Property(e => e.AgmReservaProt)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("AGM_RESERVA_PROT");
            entity.Property(e => e.AgmSerieAgrupador).HasColumnName("AGM_SERIE_AGRUPADOR");
            entity
                .Property(e => e.AgmSmk)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_SMK");
            entity.Property(e => e.AgmSmmNum).HasColumnName("AGM_SMM_NUM");
            entity
                .Property(e => e.AgmStat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_STAT");
            entity
                .Property(e => e.AgmStatDomiciliar)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_stat_domiciliar");
            entity
                .Property(e => e.AgmStatusRevisao)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("agm_status_revisao");
            entity
                .Property(e => e.AgmStrCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_STR_COD");
            entity
                .Property(e => e.AgmTokenDthr)
                .HasColumnType("datetime")
                .HasColumnName("AGM_TOKEN_DTHR");
            entity
                .Property(e => e.AgmTpsmk)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_TPSMK");
            entity
                .Property(e => e.AgmTrakPassagem)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("AGM_TRAK_PASSAGEM");
            // numeric(10, 2) holds values up to 99999999.99. Its column name mixes cases and is
            // sent exactly as written, so it must match the stored name wherever identifiers are
            // case-sensitive.
            entity
                .Property(e => e.AgmTxServDomiciliar)
                .HasColumnType("numeric(10, 2)")
                .HasColumnName("agm_txServDomiciliar");
            entity
                .Property(e => e.AgmUsrExterno)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("agm_usr_externo");
            entity
                .Property(e => e.AgmUsrLogin)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("AGM_USR_LOGIN");
            entity
                .Property(e => e.AgmUsuarioValidador)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("agm_usuario_validador");
            entity
                .Property(e => e.AgmUtc)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("AGM_UTC");
            entity
                .Property(e => e.AgmUtcDigit)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("AGM_UTC_DIGIT");
            entity
                .Property(e => e.AgmUtcIso)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("AGM_UTC_ISO");
            // numeric(14, 4) keeps four decimal places and ten integer digits, so 9999999999.9999
            // is the largest value that fits.
            entity
                .Property(e => e.AgmValor)
                .HasColumnType("numeric(14, 4)")
                .HasColumnName("AGM_VALOR");
            // Last column mapping. The relationships below rely on the foreign-key properties
            // already mapped above.
            entity.Property(e => e.AgmEmpCodPrj).HasColumnName("agm_emp_cod_prj");

            // Each relationship links a foreign-key property to a principal entity and names the
            // constraint. Relationships without an OnDelete call keep EF Core's default delete
            // behavior, which depends on whether the foreign-key property is nullable in the
            // entity.
            entity
                .HasOne(d => d.AgmAuxNavigation)
                .WithMany(p => p.AgmAgmAuxNavigations)
                .HasForeignKey(d => d.AgmAux)
                .HasConstraintName("agm_psv1_fk");

            // Each relationship names its own inverse collection, for example
            // AgmAgmCancUsrLoginNavigations, which pairs the navigations explicitly. Where several
            // foreign keys point at the same principal type, convention alone could not tell them
            // apart.
            entity
                .HasOne(d => d.AgmCancUsrLoginNavigation)
                .WithMany(p => p.AgmAgmCancUsrLoginNavigations)
                .HasForeignKey(d => d.AgmCancUsrLogin)
                .HasConstraintName("agm_cusr_fk");

            // The inverse collection is Agms, so loading a referenced row's Agms follows AgmCnvCod
            // through agm_cnv_fk.
            entity
                .HasOne(d => d.AgmCnvCodNavigation)
                .WithMany(p => p.Agms)
                .HasForeignKey(d => d.AgmCnvCod)
                .HasConstraintName("agm_cnv_fk");

            entity
                .HasOne(d => d.AgmConfirmUsrNavigation)
                .WithMany(p => p.AgmAgmConfirmUsrNavigations)
                .HasForeignKey(d => d.AgmConfirmUsr)
                .HasConstraintName("agm_usr_fk");

            // With ClientSetNull, EF nulls the foreign key only on dependents it is tracking when
            // the principal is deleted. The database constraint does not cascade, so deleting a
            // principal row that untracked Agm rows still reference fails in the database.
            entity
                .HasOne(d => d.AgmLocNavigation)
                .WithMany(p => p.Agms)
                .HasForeignKey(d => d.AgmLoc)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_loc_fk");

            // AgmMed is both the first key column and this foreign key. It uses the same
            // ClientSetNull rule as agm_loc_fk, with no cascade in the database.
            entity
                .HasOne(d => d.AgmMedNavigation)
                .WithMany(p => p.AgmAgmMedNavigations)
                .HasForeignKey(d => d.AgmMed)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_psv_fk");

            // Links AgmPac, indexed by agm_pac_idx, to the referenced entity's Agms collection,
            // again with no database cascade.
            entity
                .HasOne(d => d.AgmPacNavigation)
                .WithMany(p => p.Agms)
                .HasForeignKey(d => d.AgmPac)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_pac_fk");

            // Constraint names are passed through exactly as written, so the upper-case names here
            // and the lower-case ones elsewhere must match the stored names.
            entity
                .HasOne(d => d.AgmPsvSolic2Navigation)
                .WithMany(p => p.AgmAgmPsvSolic2Navigations)
                .HasForeignKey(d => d.AgmPsvSolic2)
                .HasConstraintName("AGM_PSV2_FK");

            entity
                .HasOne(d => d.AgmPsvSolic3Navigation)
                .WithMany(p => p.AgmAgmPsvSolic3Navigations)
                .HasForeignKey(d => d.AgmPsvSolic3)
                .HasConstraintName("AGM_PSV3_FK");

            entity
                .HasOne(d => d.AgmStrCodNavigation)
                .WithMany(p => p.Agms)
                .HasForeignKey(d => d.AgmStrCod)
                .HasConstraintName("agm_str_fk");

            // Third relationship on a login-style char(10) column. Like agm_loc_fk, it uses
            // ClientSetNull with no cascade.
            entity
                .HasOne(d => d.AgmUsrLoginNavigation)
                .WithMany(p => p.AgmAgmUsrLoginNavigations)
                .HasForeignKey(d => d.AgmUsrLogin)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_usr_fk2");

            // Composite foreign key: AgmTpsmk (char(1)) and AgmSmk (char(8)) must match the
            // principal's key properties in this order. Both must be non-null for the link to
            // apply.
            entity
                .HasOne(d => d.Smk)
                .WithMany(p => p.Agms)
                .HasForeignKey(d => new { d.AgmTpsmk, d.AgmSmk })
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("agm_smk_fk");
        });
    }
}
