/*
 * Maps the Osm entity onto the OSM table through Entity Framework Core's fluent model API. Both
 * ConfigureOsm overloads hand off to Configure, which registers one Entity<Osm> block in a fixed
 * sequence: a composite non-clustered primary key, secondary indexes (one of them clustered),
 * per-property column names, lengths and store types, and then the foreign-key relationships. It
 * has to run while the model is being built, such as inside OnModelCreating, because EF Core reads
 * these settings only when it finalizes the model. With nullable annotations disabled, EF Core
 * treats every string property as optional, so those columns become nullable unless a call marks
 * them required, and none here does.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Static holder for the extension methods, so a caller can write modelBuilder.ConfigureOsm() next
/// to the configuration of other entities.
/// </summary>
public static class OsmModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point that passes the fixed value "image" on to Configure, so callers
    /// that have no binary type of their own get the same mapping as the overload below.
    /// </summary>
    public static void ConfigureOsm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Passes the caller's value straight through to Configure; the mapping it produces is built in
    /// Configure alone.
    /// </summary>
    public static void ConfigureOsm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }
    /// <summary>
    /// Declared public and as an extension as well, so it can also be called directly on a
    /// ModelBuilder. Every setting below is added to the same Entity&lt;Osm&gt; builder, so a
    /// second call reconfigures the entity rather than adding a second copy of it.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Osm>(entity =>
        {
            // The key is the pair (OsmNum, OsmSerie) in that order, named pk_osm.
            // IsClustered(false) leaves SQL Server's single clustered index free for osm_dthr_idx
            // below. Making this key clustered as well would give the table two clustered indexes,
            // which SQL Server rejects.
            entity.HasKey(e => new { e.OsmNum, e.OsmSerie }).HasName("pk_osm").IsClustered(false);

            // The table name is given explicitly; without it, EF Core would name the table after
            // the DbSet property or the entity type.
            entity.ToTable("OSM");

            // Each index is given an explicit name, so migrations keep these names instead of
            // generating IX_-style ones. Renaming one here produces a migration that drops and
            // recreates that index.
            entity.HasIndex(e => e.OsmCmlCnvCod, "osm_cnv_cml_idx");

            // Column order matters in a composite index. This one can seek on OsmCnv alone or on
            // OsmCnv plus an OsmDthr range, but not on OsmDthr alone, which is served by
            // osm_dthr_idx.
            entity.HasIndex(e => new { e.OsmCnv, e.OsmDthr }, "osm_cnv_dthr_idx");

            entity.HasIndex(e => e.OsmCtleCnv, "osm_ctle_idx");

            entity.HasIndex(e => e.OsmDtResult, "osm_dt_result_idx");

            // The only clustered index, so rows are stored in OsmDthr order. It is not unique, so
            // SQL Server adds a hidden uniquifier to rows that share the same OsmDthr value.
            entity.HasIndex(e => e.OsmDthr, "osm_dthr_idx").IsClustered();

            entity.HasIndex(e => e.OsmLibPagDthr, "osm_lib_pag_dthr_idx");

            // Lists serie before number, the same order as the primary key's OsmSerie and OsmNum,
            // which appear in the reverse order in the key itself.
            entity.HasIndex(e => new { e.OsmLibPagNflSerie, e.OsmLibPagNflNum }, "osm_nfl_idx");

            entity.HasIndex(e => e.OsmNumExternoAlfa, "osm_num_ext_idx");

            // Same shape as the OsmCnv and OsmStr indexes: an equality column first and OsmDthr
            // second, so a date-range scan within one value of the leading column can use the
            // index.
            entity.HasIndex(e => new { e.OsmPac, e.OsmDthr }, "osm_pac_idx");

            entity.HasIndex(e => e.OsmSapCod, "osm_sap_idx");

            entity.HasIndex(e => new { e.OsmStr, e.OsmDthr }, "osm_str_idx");

            // Starts with OsmSerie and OsmNum, the reverse of the key order, so it can serve
            // lookups by serie alone. Its trailing columns let such queries read OsmCnv, OsmStr
            // and OsmTipo without going back to the table.
            entity.HasIndex(e => new { e.OsmSerie, e.OsmNum, e.OsmCnv, e.OsmStr, e.OsmTipo }, "osm_tipo_idx");

            // A composite index over the login and password columns. Changing the length of either
            // column below also changes this index's definition in migrations.
            entity.HasIndex(e => new { e.OsmWLogin, e.OsmWSenha }, "osm_w_login_idx");

            // Properties that get only a column name keep the store type that EF Core infers from
            // their CLR type.
            entity.Property(e => e.OsmNum).HasColumnName("OSM_NUM");
            entity.Property(e => e.OsmSerie).HasColumnName("OSM_SERIE");
            // IsUnicode(false) together with HasMaxLength(30) gives varchar(30) on SQL Server
            // rather than nvarchar(30). Saving a longer string fails at the database with a
            // truncation error.
            entity.Property(e => e.OsmApaePrefeitura)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_APAE_PREFEITURA");
            // IsFixedLength plus a length of 6 gives char(6). SQL Server pads shorter values with
            // spaces, so a 4-character value comes back with two trailing spaces, and comparisons
            // in code have to allow for that.
            entity.Property(e => e.OsmAsoMesRef)
                .IsFixedLength()
                .HasMaxLength(6)
                .IsUnicode(false)
                .HasColumnName("OSM_ASO_MES_REF");
            entity.Property(e => e.OsmAtend)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("OSM_ATEND");
            entity.Property(e => e.OsmAutUsoDadosClinicos)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_AUT_USO_DADOS_CLINICOS");
            entity.Property(e => e.OsmCidCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("OSM_CID_COD");
            // The column name is used exactly as written, in lower case here and upper case
            // elsewhere. Changing its case here changes the generated migration and, under a
            // case-sensitive collation, the identifier itself.
            entity.Property(e => e.OsmClickIndIntegracao)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("osm_click_ind_integracao");
            entity.Property(e => e.OsmClickProtId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("osm_click_prot_id");
            entity.Property(e => e.OsmClickProtSenha)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("osm_click_prot_senha");
            entity.Property(e => e.OsmClickProtocolo)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("osm_click_protocolo");
            entity.Property(e => e.OsmClickRequisicao)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("osm_click_requisicao");
            // This is the foreign key of osm_cnv_cml_fk and also the column of osm_cnv_cml_idx.
            // SQL Server requires a foreign-key column to match the type of the column it
            // references, so its char(3) width cannot change alone.
            entity.Property(e => e.OsmCmlCnvCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("OSM_CML_CNV_COD");
            entity.Property(e => e.OsmCmlConvCod)
                .IsFixedLength()
                .HasMaxLength(4)
                .IsUnicode(false)
                .HasColumnName("OSM_CML_CONV_COD");
            entity.Property(e => e.OsmCmlConvNome)
                .IsFixedLength()
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("OSM_CML_CONV_NOME");
            entity.Property(e => e.OsmCnesSolic)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("OSM_CNES_SOLIC");
            entity.Property(e => e.OsmCnpjSolic)
                .IsFixedLength()
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("OSM_CNPJ_SOLIC");
            // The foreign key of osm_cnv_fk and the leading column of osm_cnv_dthr_idx, so any
            // change to its type touches both the constraint and the index.
            entity.Property(e => e.OsmCnv)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("OSM_CNV");
            entity.Property(e => e.OsmCoberturaEsp)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("osm_cobertura_esp");
            entity.Property(e => e.OsmCodCebim)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_COD_CEBIM");
            entity.Property(e => e.OsmCodCebim2)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_COD_CEBIM_2");
            entity.Property(e => e.OsmCodCebim3)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_COD_CEBIM_3");
            // Only the column name is set, so the store type comes from the property's CLR type by
            // convention.
            entity.Property(e => e.OsmCodJustificativa).HasColumnName("osm_cod_justificativa");
            entity.Property(e => e.OsmCrCor)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("OSM_CR_COR");
            entity.Property(e => e.OsmCtleCnv)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_CTLE_CNV");
            // Mapped to datetime instead of EF Core's default datetime2 for DateTime. datetime
            // accepts nothing before the year 1753 and rounds to steps of 1/300 of a second, so
            // DateTime.MinValue cannot be saved and a value ending in .001 seconds is stored as
            // .000.
            entity.Property(e => e.OsmDtResult)
                .HasColumnType("datetime")
                .HasColumnName("OSM_DT_RESULT");
            entity.Property(e => e.OsmDtSolic)
                .HasColumnType("datetime")
                .HasColumnName("OSM_DT_SOLIC");
            entity.Property(e => e.OsmDtSolic2)
                .HasColumnType("datetime")
                .HasColumnName("OSM_DT_SOLIC_2");
            entity.Property(e => e.OsmDtSolic3)
                .HasColumnType("datetime")
                .HasColumnName("OSM_DT_SOLIC_3");
            entity.Property(e => e.OsmDtUltMenstruacao)
                .HasColumnType("datetime")
                .HasColumnName("osm_dt_ult_menstruacao");
            // OsmDthr is the clustered index column and appears in four composite indexes, so
            // changing its type rebuilds each of them.
            entity.Property(e => e.OsmDthr)
                .HasColumnType("datetime")
                .HasColumnName("OSM_DTHR");
            entity.Property(e => e.OsmDthrBiometriaUnimed)
                .HasColumnType("datetime")
                .HasColumnName("OSM_DTHR_BIOMETRIA_UNIMED");
            entity.Property(e => e.OsmDthrExp)
                .HasColumnType("datetime")
                .HasColumnName("osm_dthr_exp");
            entity.Property(e => e.OsmDthrSaida)
                .HasColumnType("datetime")
                .HasColumnName("OSM_DTHR_SAIDA");
            entity.Property(e => e.OsmEmailResult)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_EMAIL_RESULT");
            entity.Property(e => e.OsmEmpnomeSolic)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_EMPNOME_SOLIC");
            entity.Property(e => e.OsmEscalaDoenca)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_ESCALA_DOENCA");
            entity.Property(e => e.OsmEspGuia).HasColumnName("osm_esp_guia");
            entity.Property(e => e.OsmEtiquetaCipLsf)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("OSM_ETIQUETA_CIP_LSF");
            entity.Property(e => e.OsmHoraEsp)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_HORA_ESP");
            entity.Property(e => e.OsmHspNum).HasColumnName("OSM_HSP_NUM");
            entity.Property(e => e.OsmIdAlvaro)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_ID_ALVARO");
            entity.Property(e => e.OsmIdIntegra)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("osm_id_integra");
            // The legacy text type has no length facet, so no HasMaxLength or IsUnicode call
            // applies to it.
            entity.Property(e => e.OsmImpEtiq)
                .HasColumnType("text")
                .HasColumnName("OSM_IMP_ETIQ");
            entity.Property(e => e.OsmIndAntecipada)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_IND_ANTECIPADA");
            entity.Property(e => e.OsmIndColetaDom)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_IND_COLETA_DOM");
            // HasDefaultValue("N") makes EF Core leave this column out of the INSERT when the
            // property holds its CLR default, null, and read back the database value afterwards. A
            // new row saved with null therefore ends up with "N", while an explicit empty string
            // is sent unchanged.
            entity.Property(e => e.OsmIndGestante)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("osm_ind_gestante");
            // Behaves the same way as osm_ind_gestante: null on insert becomes the database
            // default "N".
            entity.Property(e => e.OsmIndLactante)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasDefaultValue("N")
                .HasColumnName("osm_ind_lactante");
            entity.Property(e => e.OsmIndUrg)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_IND_URG");
            entity.Property(e => e.OsmIndVacina)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_IND_VACINA");
            entity.Property(e => e.OsmIndWeb)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_IND_WEB");
            entity.Property(e => e.OsmLegCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("OSM_LEG_COD");
            entity.Property(e => e.OsmLibPag)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_LIB_PAG");
            // Both the key column of osm_lib_pag_dthr_idx and a datetime, so it has the same range
            // and rounding limits as the other datetime columns.
            entity.Property(e => e.OsmLibPagDthr)
                .HasColumnType("datetime")
                .HasColumnName("OSM_LIB_PAG_DTHR");
            entity.Property(e => e.OsmLibPagNflNum).HasColumnName("OSM_LIB_PAG_NFL_NUM");
            // OsmLibPagNflSerie is varchar(5) and forms osm_nfl_idx together with OsmLibPagNflNum,
            // serie first.
            entity.Property(e => e.OsmLibPagNflSerie)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("OSM_LIB_PAG_NFL_SERIE");
            entity.Property(e => e.OsmLibPagNum).HasColumnName("OSM_LIB_PAG_NUM");
            entity.Property(e => e.OsmLibPagPrt)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_LIB_PAG_PRT");
            entity.Property(e => e.OsmLibPagSerie).HasColumnName("OSM_LIB_PAG_SERIE");
            entity.Property(e => e.OsmLibPagUsr)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("OSM_LIB_PAG_USR");
            entity.Property(e => e.OsmLtaCod)
                .IsFixedLength()
                .HasMaxLength(8)
                .IsUnicode(false)
                .HasColumnName("OSM_LTA_COD");
            entity.Property(e => e.OsmMcnv)
                .IsFixedLength()
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_MCNV");
            // numeric(10, 0) holds up to ten digits and no fraction. Saving 12345678901, which has
            // eleven digits, raises an arithmetic overflow on SQL Server.
            entity.Property(e => e.OsmMcnvProtocolo)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("OSM_MCNV_PROTOCOLO");
            entity.Property(e => e.OsmMcnvProtocoloV2)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("osm_mcnv_protocolo_v2");
            // OsmMreq, OsmMreq2 and OsmMreq3 are the foreign keys of the three osm_psv
            // relationships near the end of this method.
            entity.Property(e => e.OsmMreq).HasColumnName("OSM_MREQ");
            entity.Property(e => e.OsmMreq2).HasColumnName("OSM_MREQ_2");
            entity.Property(e => e.OsmMreq3).HasColumnName("OSM_MREQ_3");
            entity.Property(e => e.OsmMreqIndSline)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_MREQ_IND_SLINE");
            entity.Property(e => e.OsmMteSeqBenef).HasColumnName("OSM_MTE_SEQ_BENEF");
            entity.Property(e => e.OsmMteSerieBenef).HasColumnName("OSM_MTE_SERIE_BENEF");
            entity.Property(e => e.OsmNotaSala)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_NOTA_SALA");
            entity.Property(e => e.OsmNotaSalaCobrancaMat)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_NOTA_SALA_COBRANCA_MAT");
            entity.Property(e => e.OsmNumExterno).HasColumnName("OSM_NUM_EXTERNO");
            entity.Property(e => e.OsmNumExternoAlfa)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_NUM_EXTERNO_ALFA");
            // Free-text columns such as this one are capped at 255 characters; the longer
            // observation below uses the unbounded text type instead.
            entity.Property(e => e.OsmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("OSM_OBS");
            entity.Property(e => e.OsmObsColeta)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_OBS_COLETA");
            entity.Property(e => e.OsmObsExtenso)
                .HasColumnType("text")
                .HasColumnName("OSM_OBS_EXTENSO");
            entity.Property(e => e.OsmObsPendB2b)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_OBS_PEND_B2B");
            entity.Property(e => e.OsmObsTiss)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("OSM_OBS_TISS");
            entity.Property(e => e.OsmOriSol)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("osm_ori_sol");
            entity.Property(e => e.OsmOrpNum).HasColumnName("osm_orp_num");
            entity.Property(e => e.OsmOsmNumBenef).HasColumnName("OSM_OSM_NUM_BENEF");
            entity.Property(e => e.OsmOsmSerieBenef).HasColumnName("OSM_OSM_SERIE_BENEF");
            entity.Property(e => e.OsmPac).HasColumnName("OSM_PAC");
            entity.Property(e => e.OsmPacEtiquetaCipLsf)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("OSM_PAC_ETIQUETA_CIP_LSF");
            entity.Property(e => e.OsmPadraoPreco).HasColumnName("OSM_PADRAO_PRECO");
            entity.Property(e => e.OsmPlanservBmMotCod)
                .IsFixedLength()
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("OSM_PLANSERV_BM_MOT_COD");
            entity.Property(e => e.OsmPlanservBmMotTipo)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("OSM_PLANSERV_BM_MOT_TIPO");
            entity.Property(e => e.OsmPlanservRatDtEmis)
                .HasColumnType("datetime")
                .HasColumnName("OSM_PLANSERV_RAT_DT_EMIS");
            entity.Property(e => e.OsmPlanservRatEmpresa)
                .HasMaxLength(14)
                .IsUnicode(false)
                .HasColumnName("OSM_PLANSERV_RAT_EMPRESA");
            entity.Property(e => e.OsmPlnCod)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("OSM_PLN_COD");
            entity.Property(e => e.OsmProc)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_PROC");
            entity.Property(e => e.OsmPsvIndic).HasColumnName("OSM_PSV_INDIC");
            entity.Property(e => e.OsmRegimeAtend)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("osm_regime_atend");
            entity.Property(e => e.OsmResultadoBiometriaUnimed)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("OSM_RESULTADO_BIOMETRIA_UNIMED");
            entity.Property(e => e.OsmSapCod).HasColumnName("OSM_SAP_COD");
            entity.Property(e => e.OsmSaudeOcup)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("osm_saude_ocup");
            entity.Property(e => e.OsmStatus)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_STATUS");
            entity.Property(e => e.OsmStatusConfirmacao)
                .HasMaxLength(25)
                .IsUnicode(false)
                .HasColumnName("osm_status_confirmacao");
            entity.Property(e => e.OsmStr)
                .IsFixedLength()
                .HasMaxLength(3)
                .IsUnicode(false)
                .HasColumnName("OSM_STR");
            entity.Property(e => e.OsmSusGrupoAtende)
                .IsFixedLength()
                .HasMaxLength(4)
                .IsUnicode(false)
                .HasColumnName("OSM_SUS_GRUPO_ATENDE");
            entity.Property(e => e.OsmSusIdade).HasColumnName("OSM_SUS_IDADE");
            entity.Property(e => e.OsmSusIndProgTransp)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("osm_sus_ind_prog_transp");
            entity.Property(e => e.OsmSusSexo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_SUS_SEXO");
            entity.Property(e => e.OsmSusTipoAtende)
                .IsFixedLength()
                .HasMaxLength(4)
                .IsUnicode(false)
                .HasColumnName("OSM_SUS_TIPO_ATENDE");
            entity.Property(e => e.OsmTempoDoenca).HasColumnName("OSM_TEMPO_DOENCA");
            entity.Property(e => e.OsmTipo)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_TIPO");
            entity.Property(e => e.OsmTipoAcidente).HasColumnName("OSM_TIPO_ACIDENTE");
            entity.Property(e => e.OsmTipoAudit)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_TIPO_AUDIT");
            entity.Property(e => e.OsmTipoDoenca)
                .IsFixedLength()
                .HasMaxLength(1)
                .IsUnicode(false)
                .HasColumnName("OSM_TIPO_DOENCA");
            entity.Property(e => e.OsmTissGuiaOperadora)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_TISS_GUIA_OPERADORA");
            entity.Property(e => e.OsmTissGuiaPrincipal)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_TISS_GUIA_PRINCIPAL");
            // The largest bounded column in this mapping at 500 characters. It is still varchar,
            // so characters outside the column's code page are not kept.
            entity.Property(e => e.OsmTissIndicClinica)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("OSM_TISS_INDIC_CLINICA");
            entity.Property(e => e.OsmTissTipoAtende)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("OSM_TISS_TIPO_ATENDE");
            entity.Property(e => e.OsmTissTipoSaida)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("OSM_TISS_TIPO_SAIDA");
            entity.Property(e => e.OsmToken)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("osm_token");
            entity.Property(e => e.OsmTpIdentBenef)
                .IsFixedLength()
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("osm_tp_ident_benef");
            entity.Property(e => e.OsmTrakPassagem)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_TRAK_PASSAGEM");
            entity.Property(e => e.OsmUndSolic)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("osm_und_solic");
            entity.Property(e => e.OsmUsrLoginCad)
                .IsFixedLength()
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("OSM_USR_LOGIN_CAD");
            entity.Property(e => e.OsmWLogin)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("OSM_W_LOGIN");
            // Capped at 20 non-Unicode characters and indexed together with OsmWLogin in
            // osm_w_login_idx.
            entity.Property(e => e.OsmWSenha)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("OSM_W_SENHA");

            // No OnDelete is given, so EF Core's convention decides: ClientSetNull when the
            // foreign key is optional, Cascade when it is required. A string key is optional here
            // because nullable annotations are disabled.
            entity.HasOne(d => d.OsmCmlCnvCodNavigation).WithMany(p => p.OsmOsmCmlCnvCodNavigations)
                .HasForeignKey(d => d.OsmCmlCnvCod)
                .HasConstraintName("osm_cnv_cml_fk");

            // ClientSetNull creates the constraint with no action on the database side. When a
            // principal is deleted, EF Core sets OsmCnv to null only on dependents it is tracking.
            // If untracked OSM rows still reference that principal, the delete fails against
            // osm_cnv_fk.
            entity.HasOne(d => d.OsmCnvNavigation).WithMany(p => p.OsmOsmCnvNavigations)
                .HasForeignKey(d => d.OsmCnv)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("osm_cnv_fk");

            // OsmMreq, OsmMreq2 and OsmMreq3 each have their own inverse collection. EF Core
            // cannot share one navigation between two relationships, so merging these collections
            // would fail model validation.
            entity.HasOne(d => d.OsmMreqNavigation).WithMany(p => p.OsmOsmMreqNavigations)
                .HasForeignKey(d => d.OsmMreq)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("osm_psv_fk");

            // Neither this relationship nor the one for OsmMreq3 sets OnDelete, so unlike
            // osm_psv_fk their delete behaviour follows the convention described above for
            // osm_cnv_cml_fk.
            entity.HasOne(d => d.OsmMreq2Navigation).WithMany(p => p.OsmOsmMreq2Navigations)
                .HasForeignKey(d => d.OsmMreq2)
                .HasConstraintName("osm_psv_fk2");

            entity.HasOne(d => d.OsmMreq3Navigation).WithMany(p => p.OsmOsmMreq3Navigations)
                .HasForeignKey(d => d.OsmMreq3)
                .HasConstraintName("osm_psv_fk3");

            // The inverse collection on the principal is named Osms; OsmStr and OsmUsrLoginCad
            // below also use an Osms collection on their own principal types.
            entity.HasOne(d => d.OsmPacNavigation).WithMany(p => p.Osms)
                .HasForeignKey(d => d.OsmPac)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("osm_pac_fk");

            entity.HasOne(d => d.OsmStrNavigation).WithMany(p => p.Osms)
                .HasForeignKey(d => d.OsmStr)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("osm_str_fk");

            // OsmUsrLoginCad is char(10) and has no OnDelete, so its delete behaviour follows EF
            // Core's convention for an optional key.
            entity.HasOne(d => d.OsmUsrLoginCadNavigation).WithMany(p => p.Osms)
                .HasForeignKey(d => d.OsmUsrLoginCad)
                .HasConstraintName("osm_usr_fk");
        });
    }
}
