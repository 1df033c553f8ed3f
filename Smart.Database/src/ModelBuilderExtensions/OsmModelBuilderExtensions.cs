/*
 * Maps the Osm entity onto the OSM table for Entity Framework Core on SQL Server. It names the
 * composite key, sets each configured column's name, width and storage type, declares the
 * secondary indexes and wires eight foreign-key relationships to other entities. Both ConfigureOsm
 * overloads are thin entry points into Configure, and the parameterless one supplies "image" as
 * the tipoBinario argument. All mapping runs inside one Entity<Osm> builder callback. EF uses the
 * table, column, index and constraint names given here verbatim in the SQL and migrations it
 * generates.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Smart.Database.Models;
namespace Smart.Database.ModelBuilderExtensions;
/// <summary>
/// Static holder for extension methods on ModelBuilder; it keeps no state, so its methods need no
/// setup before being called on a builder.
/// </summary>
public static class OsmModelBuilderExtensions
{
    /// <summary>
    /// Parameterless overload: forwards to Configure with "image" as tipoBinario, so callers that
    /// pick no value get that one.
    /// </summary>
    public static void ConfigureOsm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Overload for callers that pass their own tipoBinario; it forwards the value unchanged, so
    /// calling it behaves the same as calling Configure directly.
    /// </summary>
    public static void ConfigureOsm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Does all of the mapping in a single Entity&lt;Osm&gt; callback. It is public and an
    /// extension method too, so it can be called as modelBuilder.Configure(...) without going
    /// through ConfigureOsm.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        modelBuilder.Entity<Osm>(entity =>
        {
            // Composite primary key over OsmNum then OsmSerie, with the constraint named pk_osm.
            // It is marked nonclustered because SQL Server allows one clustered index per table
            // and osm_dthr_idx below takes that slot. Without IsClustered(false), SQL Server's
            // default makes a primary key clustered, which conflicts with the clustered index on
            // OsmDthr.
            entity.HasKey(e => new { e.OsmNum, e.OsmSerie }).HasName("pk_osm").IsClustered(false);

            // Binds the entity to the table named OSM instead of a name derived from the entity
            // type or a DbSet.
            entity.ToTable("OSM");

            // Each HasIndex gives its index an explicit database name, so migrations refer to it
            // by that name. This single-column index serves filters on OsmCmlCnvCod, which is also
            // the foreign key of osm_cnv_cml_fk.
            entity.HasIndex(e => e.OsmCmlCnvCod, "osm_cnv_cml_idx");

            // Composite index with OsmCnv leading. It serves a filter on OsmCnv alone, or on
            // OsmCnv plus a range on OsmDthr. A filter on OsmDthr alone cannot seek on it and
            // relies on osm_dthr_idx instead.
            entity.HasIndex(e => new { e.OsmCnv, e.OsmDthr }, "osm_cnv_dthr_idx");

            entity.HasIndex(e => e.OsmCtleCnv, "osm_ctle_idx");

            entity.HasIndex(e => e.OsmDtResult, "osm_dt_result_idx");

            // The table's single clustered index, so rows are stored in OsmDthr order and a range
            // over OsmDthr reads adjacent pages. It is not unique, so SQL Server adds a hidden
            // uniquifier to rows that share the same OsmDthr value.
            entity.HasIndex(e => e.OsmDthr, "osm_dthr_idx").IsClustered();

            entity.HasIndex(e => e.OsmLibPagDthr, "osm_lib_pag_dthr_idx");

            // Series comes before number, so a search on OsmLibPagNflSerie alone can seek on this
            // index, while a search on OsmLibPagNflNum alone cannot.
            entity.HasIndex(e => new { e.OsmLibPagNflSerie, e.OsmLibPagNflNum }, "osm_nfl_idx");

            entity.HasIndex(e => e.OsmNumExternoAlfa, "osm_num_ext_idx");

            // Same leading-column pattern as osm_cnv_dthr_idx, here for OsmPac: a patient filter
            // plus an optional OsmDthr range.
            entity.HasIndex(e => new { e.OsmPac, e.OsmDthr }, "osm_pac_idx");

            entity.HasIndex(e => e.OsmSapCod, "osm_sap_idx");

            // Same pattern again for OsmStr followed by OsmDthr.
            entity.HasIndex(e => new { e.OsmStr, e.OsmDthr }, "osm_str_idx");

            // Leads with OsmSerie then OsmNum, which are the key columns in the reverse of the
            // primary key's order, followed by OsmCnv, OsmStr and OsmTipo. A filter on OsmSerie,
            // or on any leading run of these columns, can seek on it.
            entity.HasIndex(e => new { e.OsmSerie, e.OsmNum, e.OsmCnv, e.OsmStr, e.OsmTipo }, "osm_tipo_idx");

            // Index over OsmWLogin then OsmWSenha: a lookup matching both columns seeks on it, and
            // one on OsmWLogin alone can still use the leading column.
            entity.HasIndex(e => new { e.OsmWLogin, e.OsmWSenha }, "osm_w_login_idx");

            // The key columns only get a name; their SQL types follow from the CLR property types
            // under EF conventions.
            entity.Property(e => e.OsmNum)
                .HasColumnName("OSM_NUM");
            entity.Property(e => e.OsmSerie)
                .HasColumnName("OSM_SERIE");
            // HasMaxLength with IsUnicode(false) maps to varchar(n) on SQL Server. A longer string
            // makes SQL Server reject the write instead of cutting it, so a 31-character value
            // fails here.
            entity.Property(e => e.OsmApaePrefeitura)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_APAE_PREFEITURA");
            // Adding IsFixedLength makes the column char(n). Shorter values are padded with
            // spaces, so "ABCD" is stored and read back as "ABCD" plus two spaces. SQL comparisons
            // ignore trailing spaces, but equality tests done in C# after loading do not.
            entity.Property(e => e.OsmAsoMesRef)
                .HasMaxLength(6)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_ASO_MES_REF");
            // Fixed three-character code column; a value of one or two characters comes back
            // padded to three.
            entity.Property(e => e.OsmAtend)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_ATEND");
            // A one-character fixed column holds exactly one character, with a space when only an
            // empty string was stored.
            entity.Property(e => e.OsmAutUsoDadosClinicos)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_AUT_USO_DADOS_CLINICOS");
            entity.Property(e => e.OsmCidCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_CID_COD");
            // Column names keep the exact upper or lower case used in the table. EF emits them as
            // written, so a change of case here changes the generated SQL and the migrations.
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
            // OsmCmlCnvCod is char(3), indexed by osm_cnv_cml_idx and used as the foreign key of
            // osm_cnv_cml_fk.
            entity.Property(e => e.OsmCmlCnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_CML_CNV_COD");
            entity.Property(e => e.OsmCmlConvCod)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_CML_CONV_COD");
            entity.Property(e => e.OsmCmlConvNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_CML_CONV_NOME");
            entity.Property(e => e.OsmCnesSolic)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("OSM_CNES_SOLIC");
            entity.Property(e => e.OsmCnpjSolic)
                .HasMaxLength(16)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_CNPJ_SOLIC");
            // OsmCnv is char(3). It leads osm_cnv_dthr_idx, is part of osm_tipo_idx, and is the
            // foreign key of osm_cnv_fk.
            entity.Property(e => e.OsmCnv)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_CNV");
            entity.Property(e => e.OsmCoberturaEsp)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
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
            // With no length or type set, this column's SQL type follows from the CLR type of
            // OsmCodJustificativa.
            entity.Property(e => e.OsmCodJustificativa)
                .HasColumnName("osm_cod_justificativa");
            entity.Property(e => e.OsmCrCor)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_CR_COR");
            // OsmCtleCnv is varchar(30) and is indexed on its own by osm_ctle_idx.
            entity.Property(e => e.OsmCtleCnv)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_CTLE_CNV");
            // Uses datetime, not datetime2. Its precision is about 3.33 milliseconds, with values
            // rounded to .000, .003 or .007, so 12:00:00.999 is stored as 12:00:01.000. Its range
            // also starts after DateTime.MinValue, so an unset DateTime cannot be saved.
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
            // OsmDthr feeds the clustered index and three composite indexes, so changing its type
            // or name here affects all four.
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
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_ESCALA_DOENCA");
            entity.Property(e => e.OsmEspGuia)
                .HasColumnName("osm_esp_guia");
            entity.Property(e => e.OsmEtiquetaCipLsf)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_ETIQUETA_CIP_LSF");
            entity.Property(e => e.OsmHoraEsp)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_HORA_ESP");
            entity.Property(e => e.OsmHspNum)
                .HasColumnName("OSM_HSP_NUM");
            entity.Property(e => e.OsmIdAlvaro)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_ID_ALVARO");
            entity.Property(e => e.OsmIdIntegra)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("osm_id_integra");
            // text is SQL Server's legacy large-object type. It has no length limit, but it cannot
            // be compared with = or indexed, so a LINQ equality test on this property fails on the
            // server.
            entity.Property(e => e.OsmImpEtiq)
                .HasColumnType("text")
                .HasColumnName("OSM_IMP_ETIQ");
            // Single-character fixed indicator column, stored as char(1).
            entity.Property(e => e.OsmIndAntecipada)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_IND_ANTECIPADA");
            entity.Property(e => e.OsmIndColetaDom)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_IND_COLETA_DOM");
            // HasDefaultValue("N") creates a database default and makes EF treat the property as
            // generated on insert. When the value is null, the CLR default for a string, EF leaves
            // the column out of the INSERT and the row gets "N". An explicit null therefore cannot
            // be inserted through EF.
            entity.Property(e => e.OsmIndGestante)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("osm_ind_gestante");
            // Same default rule as OsmIndGestante: a null value on insert is stored as "N".
            entity.Property(e => e.OsmIndLactante)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasDefaultValue("N")
                .HasColumnName("osm_ind_lactante");
            entity.Property(e => e.OsmIndUrg)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_IND_URG");
            entity.Property(e => e.OsmIndVacina)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_IND_VACINA");
            entity.Property(e => e.OsmIndWeb)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_IND_WEB");
            entity.Property(e => e.OsmLegCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_LEG_COD");
            entity.Property(e => e.OsmLibPag)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_LIB_PAG");
            // OsmLibPagDthr is indexed by osm_lib_pag_dthr_idx and has the same datetime rounding
            // and range as the other datetime columns.
            entity.Property(e => e.OsmLibPagDthr)
                .HasColumnType("datetime")
                .HasColumnName("OSM_LIB_PAG_DTHR");
            // OsmLibPagNflNum is the second column of osm_nfl_idx, after OsmLibPagNflSerie; its
            // type comes from the CLR property.
            entity.Property(e => e.OsmLibPagNflNum)
                .HasColumnName("OSM_LIB_PAG_NFL_NUM");
            // OsmLibPagNflSerie is varchar(5) and leads osm_nfl_idx.
            entity.Property(e => e.OsmLibPagNflSerie)
                .HasMaxLength(5)
                .IsUnicode(false)
                .HasColumnName("OSM_LIB_PAG_NFL_SERIE");
            entity.Property(e => e.OsmLibPagNum)
                .HasColumnName("OSM_LIB_PAG_NUM");
            entity.Property(e => e.OsmLibPagPrt)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_LIB_PAG_PRT");
            entity.Property(e => e.OsmLibPagSerie)
                .HasColumnName("OSM_LIB_PAG_SERIE");
            entity.Property(e => e.OsmLibPagUsr)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_LIB_PAG_USR");
            entity.Property(e => e.OsmLtaCod)
                .HasMaxLength(8)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_LTA_COD");
            entity.Property(e => e.OsmMcnv)
                .HasMaxLength(30)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_MCNV");
            // numeric(10, 0) holds whole numbers of up to ten digits, so its largest value is
            // 9999999999, and anything larger makes the write fail.
            entity.Property(e => e.OsmMcnvProtocolo)
                .HasColumnType("numeric(10, 0)")
                .HasColumnName("OSM_MCNV_PROTOCOLO");
            entity.Property(e => e.OsmMcnvProtocoloV2)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("osm_mcnv_protocolo_v2");
            // OsmMreq, OsmMreq2 and OsmMreq3 are all foreign keys configured at the end, each with
            // its own navigation.
            entity.Property(e => e.OsmMreq)
                .HasColumnName("OSM_MREQ");
            entity.Property(e => e.OsmMreq2)
                .HasColumnName("OSM_MREQ_2");
            entity.Property(e => e.OsmMreq3)
                .HasColumnName("OSM_MREQ_3");
            entity.Property(e => e.OsmMreqIndSline)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_MREQ_IND_SLINE");
            entity.Property(e => e.OsmMteSeqBenef)
                .HasColumnName("OSM_MTE_SEQ_BENEF");
            entity.Property(e => e.OsmMteSerieBenef)
                .HasColumnName("OSM_MTE_SERIE_BENEF");
            entity.Property(e => e.OsmNotaSala)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_NOTA_SALA");
            entity.Property(e => e.OsmNotaSalaCobrancaMat)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_NOTA_SALA_COBRANCA_MAT");
            entity.Property(e => e.OsmNumExterno)
                .HasColumnName("OSM_NUM_EXTERNO");
            // OsmNumExternoAlfa is varchar(30) and indexed by osm_num_ext_idx; the OsmNumExterno
            // column above has no index.
            entity.Property(e => e.OsmNumExternoAlfa)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_NUM_EXTERNO_ALFA");
            // At 255 characters, a longer observation must go in a column such as OsmObsExtenso,
            // which is mapped as text.
            entity.Property(e => e.OsmObs)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("OSM_OBS");
            entity.Property(e => e.OsmObsColeta)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_OBS_COLETA");
            // Another text column, with the same limits on comparison and indexing as OsmImpEtiq.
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
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("osm_ori_sol");
            entity.Property(e => e.OsmOrpNum)
                .HasColumnName("osm_orp_num");
            entity.Property(e => e.OsmOsmNumBenef)
                .HasColumnName("OSM_OSM_NUM_BENEF");
            entity.Property(e => e.OsmOsmSerieBenef)
                .HasColumnName("OSM_OSM_SERIE_BENEF");
            // OsmPac leads osm_pac_idx and is the foreign key of osm_pac_fk.
            entity.Property(e => e.OsmPac)
                .HasColumnName("OSM_PAC");
            entity.Property(e => e.OsmPacEtiquetaCipLsf)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_PAC_ETIQUETA_CIP_LSF");
            entity.Property(e => e.OsmPadraoPreco)
                .HasColumnName("OSM_PADRAO_PRECO");
            entity.Property(e => e.OsmPlanservBmMotCod)
                .HasMaxLength(5)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_PLANSERV_BM_MOT_COD");
            entity.Property(e => e.OsmPlanservBmMotTipo)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_PLANSERV_BM_MOT_TIPO");
            entity.Property(e => e.OsmPlanservRatDtEmis)
                .HasColumnType("datetime")
                .HasColumnName("OSM_PLANSERV_RAT_DT_EMIS");
            entity.Property(e => e.OsmPlanservRatEmpresa)
                .HasMaxLength(14)
                .IsUnicode(false)
                .HasColumnName("OSM_PLANSERV_RAT_EMPRESA");
            entity.Property(e => e.OsmPlnCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_PLN_COD");
            entity.Property(e => e.OsmProc)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_PROC");
            entity.Property(e => e.OsmPsvIndic)
                .HasColumnName("OSM_PSV_INDIC");
            entity.Property(e => e.OsmRegimeAtend)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("osm_regime_atend");
            entity.Property(e => e.OsmResultadoBiometriaUnimed)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("OSM_RESULTADO_BIOMETRIA_UNIMED");
            // OsmSapCod is indexed on its own by osm_sap_idx.
            entity.Property(e => e.OsmSapCod)
                .HasColumnName("OSM_SAP_COD");
            entity.Property(e => e.OsmSaudeOcup)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("osm_saude_ocup");
            entity.Property(e => e.OsmStatus)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_STATUS");
            entity.Property(e => e.OsmStatusConfirmacao)
                .HasMaxLength(25)
                .IsUnicode(false)
                .HasColumnName("osm_status_confirmacao");
            // OsmStr is char(3). It leads osm_str_idx, is part of osm_tipo_idx, and is the foreign
            // key of osm_str_fk.
            entity.Property(e => e.OsmStr)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_STR");
            entity.Property(e => e.OsmSusGrupoAtende)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_SUS_GRUPO_ATENDE");
            entity.Property(e => e.OsmSusIdade)
                .HasColumnName("OSM_SUS_IDADE");
            entity.Property(e => e.OsmSusIndProgTransp)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("osm_sus_ind_prog_transp");
            entity.Property(e => e.OsmSusSexo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_SUS_SEXO");
            entity.Property(e => e.OsmSusTipoAtende)
                .HasMaxLength(4)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_SUS_TIPO_ATENDE");
            entity.Property(e => e.OsmTempoDoenca)
                .HasColumnName("OSM_TEMPO_DOENCA");
            // OsmTipo is char(1) and is the last column of osm_tipo_idx.
            entity.Property(e => e.OsmTipo)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_TIPO");
            entity.Property(e => e.OsmTipoAcidente)
                .HasColumnName("OSM_TIPO_ACIDENTE");
            entity.Property(e => e.OsmTipoAudit)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_TIPO_AUDIT");
            entity.Property(e => e.OsmTipoDoenca)
                .HasMaxLength(1)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_TIPO_DOENCA");
            entity.Property(e => e.OsmTissGuiaOperadora)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_TISS_GUIA_OPERADORA");
            entity.Property(e => e.OsmTissGuiaPrincipal)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("OSM_TISS_GUIA_PRINCIPAL");
            // At 500 characters, this is the widest varchar column mapped here.
            entity.Property(e => e.OsmTissIndicClinica)
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("OSM_TISS_INDIC_CLINICA");
            entity.Property(e => e.OsmTissTipoAtende)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_TISS_TIPO_ATENDE");
            entity.Property(e => e.OsmTissTipoSaida)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_TISS_TIPO_SAIDA");
            entity.Property(e => e.OsmToken)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("osm_token");
            entity.Property(e => e.OsmTpIdentBenef)
                .HasMaxLength(2)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("osm_tp_ident_benef");
            entity.Property(e => e.OsmTrakPassagem)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("OSM_TRAK_PASSAGEM");
            entity.Property(e => e.OsmUndSolic)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("osm_und_solic");
            // OsmUsrLoginCad is char(10) and is the foreign key of osm_usr_fk.
            entity.Property(e => e.OsmUsrLoginCad)
                .HasMaxLength(10)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("OSM_USR_LOGIN_CAD");
            // OsmWLogin and OsmWSenha are varchar(50) and varchar(20) and are indexed together by
            // osm_w_login_idx.
            entity.Property(e => e.OsmWLogin)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("OSM_W_LOGIN");
            entity.Property(e => e.OsmWSenha)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("OSM_W_SENHA");

            // Dependent side of a one-to-many: each Osm points to at most one principal through
            // OsmCmlCnvCod, and that principal lists its rows in OsmOsmCmlCnvCodNavigations. No
            // OnDelete is given, so EF's convention picks the delete behavior from whether the
            // foreign key is required. HasConstraintName fixes the constraint name used in
            // migrations.
            entity.HasOne(d => d.OsmCmlCnvCodNavigation).WithMany(p => p.OsmOsmCmlCnvCodNavigations)
                .HasForeignKey(d => d.OsmCmlCnvCod)
                .HasConstraintName("osm_cnv_cml_fk");

            // ClientSetNull: when a principal is deleted while its Osm rows are tracked, EF sets
            // OsmCnv to null in those tracked rows. The database constraint itself takes no
            // action, so a delete fails if untracked rows still reference the principal. If OsmCnv
            // is not nullable, SaveChanges fails instead.
            entity.HasOne(d => d.OsmCnvNavigation).WithMany(p => p.OsmOsmCnvNavigations)
                .HasForeignKey(d => d.OsmCnv)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("osm_cnv_fk");

            // OsmMreq, OsmMreq2 and OsmMreq3 each pair with their own navigation and inverse
            // collection, so EF keeps the three relationships apart. Only this first one sets
            // ClientSetNull; the other two follow the convention.
            entity.HasOne(d => d.OsmMreqNavigation).WithMany(p => p.OsmOsmMreqNavigations)
                .HasForeignKey(d => d.OsmMreq)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("osm_psv_fk");

            entity.HasOne(d => d.OsmMreq2Navigation).WithMany(p => p.OsmOsmMreq2Navigations)
                .HasForeignKey(d => d.OsmMreq2)
                .HasConstraintName("osm_psv_fk2");

            entity.HasOne(d => d.OsmMreq3Navigation).WithMany(p => p.OsmOsmMreq3Navigations)
                .HasForeignKey(d => d.OsmMreq3)
                .HasConstraintName("osm_psv_fk3");

            // The principal exposes its Osm rows as Osms, and deletes follow the same
            // ClientSetNull rule as osm_cnv_fk.
            entity.HasOne(d => d.OsmPacNavigation).WithMany(p => p.Osms)
                .HasForeignKey(d => d.OsmPac)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("osm_pac_fk");

            // Also ClientSetNull, so deleting a tracked principal nulls OsmStr in its tracked Osm
            // rows.
            entity.HasOne(d => d.OsmStrNavigation).WithMany(p => p.Osms)
                .HasForeignKey(d => d.OsmStr)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("osm_str_fk");

            // No OnDelete is given, so the delete behavior for OsmUsrLoginCad follows EF's
            // convention, as for osm_cnv_cml_fk.
            entity.HasOne(d => d.OsmUsrLoginCadNavigation).WithMany(p => p.Osms)
                .HasForeignKey(d => d.OsmUsrLoginCad)
                .HasConstraintName("osm_usr_fk");
        }
        );
    }

}
