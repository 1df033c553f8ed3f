/*
 * Maps the Smm entity onto a SQL Server table named SMM for Entity Framework Core. It sets a
 * composite primary key, one clustered unique index, a set of lookup indexes, the name, width and
 * store type of each mapped column, and the foreign-key links to other entities. Both ConfigureSmm
 * overloads forward to Configure, which does all the work inside a single Entity<Smm> callback.
 * The calls only record metadata on the ModelBuilder. EF Core applies that metadata when it
 * finishes the model and uses it later for queries, saves and migrations. The class keeps no state
 * between calls.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Smart.Domain.Entities;
 
namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Holds only static extension methods, so there are no fields or instances, and callers reach it
/// through any ModelBuilder value.
/// </summary>
public static class SmmModelBuilderExtensions
{
    
    /// <summary>
    /// Forwards the literal "image" as tipoBinario to Configure and adds nothing else, so the
    /// resulting Smm mapping is whatever Configure builds for that argument.
    /// </summary>
    public static void ConfigureSmm(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }
    
      /// <summary>
      /// Gives the same result as calling Configure directly with the caller's tipoBinario.
      /// Configure is itself a public extension on ModelBuilder, so the two are interchangeable
      /// entry points.
      /// </summary>
      public static void ConfigureSmm(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder,tipoBinario);
    }
    
    /// <summary>
    /// Performs the whole mapping. The fluent calls below accumulate on one entity type builder, so
    /// their textual order does not decide the outcome. For example, an index may name a property
    /// before that property's column is configured further down.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        
        
            // Entity<Smm> creates or reuses the entity type for Smm and runs the lambda against
            // its builder, so every setting below applies to that one type.
            modelBuilder.Entity<Smm>(entity =>
            {
                // The key order SmmOsmSerie, SmmOsm, SmmNum is the order EF Core expects for key
                // values, for example in Find. The key is nonclustered because SQL Server allows
                // one clustered index per table, and smm_rcl_idx below takes that slot. If both
                // were marked clustered, creating the table would fail.
                entity.HasKey(e => new { e.SmmOsmSerie, e.SmmOsm, e.SmmNum }).HasName("PK_smm")
                    .IsClustered(false);
                // This column gets only a name, so its SQL type follows the CLR type of the
                // property by EF Core convention. For example, a decimal property with no column
                // type maps to decimal(18,2) on SQL Server.
                entity.Property(e => e.SmmDthrPvrs).HasColumnName("SMM_DTHR_PVRS");
                entity.Property(e => e.SmmCodDoc).HasColumnName("SMM_COD_DOC");

                // The table name is used verbatim in generated SQL and migrations. Without it, EF
                // Core would name the table after the DbSet property or the entity class.
                entity.ToTable("SMM");

                // The second argument becomes the database index name in migrations. Index names
                // must be distinct within the table, which holds for every index configured here.
                entity.HasIndex(e => e.SmmCodExterno, "idx2");

                entity.HasIndex(e => e.SmmCodExterno, "idx_smm_cod_ext");

                // A composite index can be seeked on its leading columns only. A filter on
                // SmmCmlFatSerie, or on SmmCmlFatSerie together with SmmCmlFatNum, uses it
                // efficiently, while a filter on SmmCmlFatNum alone cannot seek on it.
                entity.HasIndex(e => new { e.SmmCmlFatSerie, e.SmmCmlFatNum }, "smm_cml_fat_idx");

                entity.HasIndex(e => e.SmmCodAmostra, "smm_cod_amo_idx");

                // smm_cth_idx, smm_lac_idx and smm_pac_lanc_idx all start with SmmPacReg, so a
                // filter on SmmPacReg alone can seek on any of them. A filter on SmmPacReg and
                // SmmHspNum, without SmmCthNum, still narrows on the first two levels of this
                // index.
                entity.HasIndex(e => new { e.SmmPacReg, e.SmmHspNum, e.SmmCthNum }, "smm_cth_idx");

                entity.HasIndex(e => e.SmmCtleCnv, "smm_ctle_idx");

                entity.HasIndex(e => e.SmmDtResult, "smm_dt_result_idx");

                entity.HasIndex(e => e.SmmDthrAlter, "smm_dthr_alter_idx");

                entity.HasIndex(e => e.SmmDthrColeta, "smm_dthr_coleta_idx");

                // The columns run type, then code, then execution time. A query fixing SmmTpcod
                // and SmmCod can seek and read the matching SmmDthrExec values in order. The same
                // leading pair is the foreign key of the smm_smk_fk relationship, so joins on that
                // pair can use this index.
                entity.HasIndex(e => new { e.SmmTpcod, e.SmmCod, e.SmmDthrExec }, "smm_dthr_idx");

                entity.HasIndex(e => new { e.SmmFatSerie, e.SmmFat }, "smm_fat_idx");

                entity.HasIndex(e => e.SmmHonSeq, "smm_hon_idx");

                entity.HasIndex(e => new { e.SmmPacReg, e.SmmHspNum, e.SmmLacNum }, "smm_lac_idx");

                entity.HasIndex(e => new { e.SmmMnsSerie, e.SmmMnsNum }, "smm_mns_idx");

                entity.HasIndex(e => new { e.SmmMteSerie, e.SmmMteSeq }, "smm_mte_idx");

                entity.HasIndex(e => new { e.SmmPacReg, e.SmmDthrLanc }, "smm_pac_lanc_idx");

                // The first three columns already form the primary key, so rows never collide
                // here, and adding SmmTpcod and SmmCod keeps the index unique. Because it is
                // clustered, the table's rows are stored in this column order. Rows sharing
                // SmmOsmSerie and SmmOsm, such as numbers 1 and 2 under one order, therefore sit
                // next to each other on disk.
                entity.HasIndex(e => new { e.SmmOsmSerie, e.SmmOsm, e.SmmNum, e.SmmTpcod, e.SmmCod }, "smm_rcl_idx")
                    .IsUnique()
                    .IsClustered();

                entity.HasIndex(e => new { e.SmmSmaSerie, e.SmmSmaNum, e.SmmIsmSeq }, "smm_sma_idx");

                // These three columns also feed smm_rcl_idx, and SmmOsmSerie with SmmOsm forms the
                // smm_osm_fk foreign key. Renaming or retyping one of them must keep the primary
                // key, that index and that relationship consistent.
                entity.Property(e => e.SmmOsmSerie)
                    .HasColumnName("SMM_OSM_SERIE");
                entity.Property(e => e.SmmOsm)
                    .HasColumnName("SMM_OSM");
                entity.Property(e => e.SmmNum)
                    .HasColumnName("SMM_NUM");
                entity.Property(e => e.SmmAjusteEstorno)
                    .HasColumnName("SMM_AJUSTE_ESTORNO");
                entity.Property(e => e.SmmAjusteVlr)
                    .HasColumnName("SMM_AJUSTE_VLR");
                // Setting a max length, IsFixedLength and IsUnicode(false) yields char(5). SQL
                // Server pads shorter values with spaces, so "AB" reads back as "AB" plus three
                // spaces. A value over five characters fails on save, because EF Core does not
                // check lengths itself.
                entity.Property(e => e.SmmAmoCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_AMO_COD");
                // Column names are sent exactly as written, so lower-case names like this one and
                // upper-case names elsewhere are both kept as given. If a database column is
                // renamed, this string must change too, or queries will target the old name.
                entity.Property(e => e.SmmAssistPediatraIpasgo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_assist_pediatra_ipasgo");
                // datetime, unlike datetime2, rounds times to increments of .000, .003 or .007
                // seconds and accepts only years from 1753 on. A value saved at 12:00:00.001 reads
                // back as 12:00:00.000, and DateTime.MinValue fails on save.
                entity.Property(e => e.SmmAuditoDthr)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_AUDITO_DTHR");
                // Without IsFixedLength this becomes varchar(50), so values are stored without
                // padding. Anything longer than 50 characters is rejected by the database on save.
                entity.Property(e => e.SmmAuditoObs)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("SMM_AUDITO_OBS");
                entity.Property(e => e.SmmAuditoStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_AUDITO_STATUS");
                // char(10) pads a three-letter login such as "abc" with seven trailing spaces. The
                // value read back therefore differs from the unpadded input in C# string
                // comparisons unless it is trimmed. This column is the foreign key of
                // smm_usr_aud_fk.
                entity.Property(e => e.SmmAuditoUsrLogin)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_AUDITO_USR_LOGIN");
                entity.Property(e => e.SmmAux)
                    .HasColumnName("SMM_AUX");
                entity.Property(e => e.SmmCancMotCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_CANC_MOT_COD");
                entity.Property(e => e.SmmCancMotTipo)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_CANC_MOT_TIPO");
                entity.Property(e => e.SmmCceNum)
                    .HasColumnName("SMM_CCE_NUM");
                entity.Property(e => e.SmmCmlFatNum)
                    .HasColumnName("SMM_CML_FAT_NUM");
                entity.Property(e => e.SmmCmlFatSerie)
                    .HasColumnName("SMM_CML_FAT_SERIE");
                // numeric(4, 0) holds whole numbers from -9999 to 9999, and a larger value makes
                // the save fail with an overflow error.
                entity.Property(e => e.SmmCmlQt)
                    .HasColumnType("numeric(4, 0)")
                    .HasColumnName("SMM_CML_QT");
                entity.Property(e => e.SmmCmlVlr)
                    .HasColumnName("SMM_CML_VLR");
                entity.Property(e => e.SmmCnvCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_CNV_COD");
                entity.Property(e => e.SmmCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_COD");
                // This is varchar(20) without padding and backs smm_cod_amo_idx, so equality
                // lookups on it can seek.
                entity.Property(e => e.SmmCodAmostra)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_COD_AMOSTRA");
                entity.Property(e => e.SmmCodAmostraIni)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_COD_AMOSTRA_INI");
                // Two separately named indexes are declared on this column, idx2 and
                // idx_smm_cod_ext, and both are kept in the model under those names.
                entity.Property(e => e.SmmCodExterno)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_COD_EXTERNO");
                entity.Property(e => e.SmmCodJustificativa)
                    .HasColumnName("smm_cod_justificativa");
                entity.Property(e => e.SmmCodautAut)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_CODAUT_AUT");
                entity.Property(e => e.SmmCodmsgAut)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("SMM_CODMSG_AUT");
                entity.Property(e => e.SmmConsolidouNaNfs)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_consolidou_na_nfs");
                // This is the last column of smm_cth_idx, so it only narrows seeks when SmmPacReg
                // and SmmHspNum are also fixed.
                entity.Property(e => e.SmmCthNum)
                    .HasColumnName("SMM_CTH_NUM");
                entity.Property(e => e.SmmCtleCnv)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("SMM_CTLE_CNV");
                entity.Property(e => e.SmmCtleCnvHi)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("SMM_CTLE_CNV_HI");
                // numeric(10, 4) allows ten digits with four after the point, so the largest value
                // is 999999.9999.
                entity.Property(e => e.SmmCustoOper)
                    .HasColumnType("numeric(10, 4)")
                    .HasColumnName("SMM_CUSTO_OPER");
                entity.Property(e => e.SmmDescConv)
                    .HasColumnName("SMM_DESC_CONV");
                // This has the same store type as SmmCustoOper, while SmmDescConv above has no
                // column type and follows the CLR type by convention.
                entity.Property(e => e.SmmDescProg)
                    .HasColumnType("numeric(10, 4)")
                    .HasColumnName("smm_desc_prog");
                entity.Property(e => e.SmmDocnumAut)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_DOCNUM_AUT");
                entity.Property(e => e.SmmDseId)
                    .HasColumnName("smm_dse_id");
                // SmmDtResult, SmmDthrAlter and SmmDthrColeta each have their own single-column
                // index, so range filters on any one of them can seek.
                entity.Property(e => e.SmmDtResult)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_DT_RESULT");
                entity.Property(e => e.SmmDthrAlter)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_DTHR_ALTER");
                entity.Property(e => e.SmmDthrColeta)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_DTHR_COLETA");
                entity.Property(e => e.SmmDthrExec)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_DTHR_EXEC");
                entity.Property(e => e.SmmDthrExp)
                    .HasColumnType("datetime")
                    .HasColumnName("smm_dthr_exp");
                entity.Property(e => e.SmmDthrLanc)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_DTHR_LANC");
                entity.Property(e => e.SmmDthrPend)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_DTHR_PEND");
                entity.Property(e => e.SmmDthrRefExpTiss)
                    .HasColumnType("datetime")
                    .HasColumnName("smm_dthr_ref_exp_tiss");
                entity.Property(e => e.SmmDthrXmlFatura)
                    .HasColumnType("datetime")
                    .HasColumnName("smm_dthr_xml_fatura");
                entity.Property(e => e.SmmEciFuncao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_ECI_FUNCAO");
                entity.Property(e => e.SmmEpcId)
                    .HasColumnName("SMM_EPC_ID");
                entity.Property(e => e.SmmEplNum)
                    .HasColumnName("smm_epl_num");
                entity.Property(e => e.SmmEplSerie)
                    .HasColumnName("smm_epl_serie");
                entity.Property(e => e.SmmEsp)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_ESP");
                entity.Property(e => e.SmmEtiCodAmostra)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_ETI_COD_AMOSTRA");
                entity.Property(e => e.SmmEtqLoteB2b)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("SMM_ETQ_LOTE_B2B");
                entity.Property(e => e.SmmExameCodExtTexto)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("smm_exame_cod_ext_texto");
                entity.Property(e => e.SmmExec)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_EXEC");
                // HasDefaultValue("S") makes EF Core leave this column out of the INSERT when the
                // property holds its CLR default, null for a string. A new Smm with SmmExportFat
                // unset is therefore stored with "S", and an explicit null cannot be inserted this
                // way.
                entity.Property(e => e.SmmExportFat)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("smm_export_fat");
                entity.Property(e => e.SmmExsItemId)
                    .HasColumnName("smm_exs_item_id");
                entity.Property(e => e.SmmFat)
                    .HasColumnName("SMM_FAT");
                entity.Property(e => e.SmmFatSerie)
                    .HasColumnName("SMM_FAT_SERIE");
                entity.Property(e => e.SmmFteNum)
                    .HasColumnName("SMM_FTE_NUM");
                entity.Property(e => e.SmmFteSerie)
                    .HasColumnName("SMM_FTE_SERIE");
                entity.Property(e => e.SmmFuncaoIpasgo)
                    .HasColumnName("smm_funcao_ipasgo");
                entity.Property(e => e.SmmGmrCod)
                    .HasColumnName("SMM_GMR_COD");
                entity.Property(e => e.SmmGrSesId)
                    .HasColumnName("SMM_GR_SES_ID");
                entity.Property(e => e.SmmGuiaPai)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("smm_guia_pai");
                entity.Property(e => e.SmmHemoReimpSesi)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_HEMO_REIMP_SESI");
                // numeric(8, 0) holds whole numbers up to 99,999,999, and the column backs
                // smm_hon_idx.
                entity.Property(e => e.SmmHonSeq)
                    .HasColumnType("numeric(8, 0)")
                    .HasColumnName("SMM_HON_SEQ");
                entity.Property(e => e.SmmHoraEsp)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_HORA_ESP");
                entity.Property(e => e.SmmHspNum)
                    .HasColumnName("SMM_HSP_NUM");
                entity.Property(e => e.SmmIdGuiaMaida)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("smm_id_guia_maida");
                entity.Property(e => e.SmmIdIntegra)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("smm_id_integra");
                entity.Property(e => e.SmmIdPleres)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("smm_id_pleres");
                entity.Property(e => e.SmmIndAnexo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_IND_ANEXO");
                // Max length 1 without IsFixedLength gives varchar(1), so an empty string stays
                // empty. A char(1) column, like SmmIndAnexo above, would return a single space
                // instead.
                entity.Property(e => e.SmmIndClick)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("smm_ind_click");
                entity.Property(e => e.SmmIndExportZero)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_IND_EXPORT_ZERO");
                entity.Property(e => e.SmmIndExporta)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_ind_exporta");
                entity.Property(e => e.SmmIndNumGuiaManual)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_IND_NUM_GUIA_MANUAL");
                entity.Property(e => e.SmmIndPrt)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_IND_PRT");
                entity.Property(e => e.SmmIndRateio)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_IND_RATEIO");
                entity.Property(e => e.SmmIndResultParcial)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_IND_RESULT_PARCIAL");
                entity.Property(e => e.SmmIndSubPacote)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_ind_sub_pacote");
                entity.Property(e => e.SmmIndUrg)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("SMM_IND_URG");
                entity.Property(e => e.SmmIpasgoAto)
                    .HasColumnName("smm_ipasgo_ato");
                entity.Property(e => e.SmmIsmSeq)
                    .HasColumnName("SMM_ISM_SEQ");
                // numeric(6, 0) caps this at 999,999, and it is the last column of smm_lac_idx
                // after SmmPacReg and SmmHspNum.
                entity.Property(e => e.SmmLacNum)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("SMM_LAC_NUM");
                entity.Property(e => e.SmmLibCc)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("SMM_LIB_CC");
                entity.Property(e => e.SmmLipId)
                    .HasColumnName("SMM_LIP_ID");
                entity.Property(e => e.SmmLocCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_loc_cod");
                // This is char(20), so a seven-character value reads back with thirteen trailing
                // spaces.
                entity.Property(e => e.SmmLotNum)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_LOT_NUM");
                entity.Property(e => e.SmmLoteB2bFleury)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("smm_lote_b2b_fleury");
                entity.Property(e => e.SmmLtaCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_LTA_COD");
                entity.Property(e => e.SmmMed)
                    .HasColumnName("SMM_MED");
                entity.Property(e => e.SmmMnsNum)
                    .HasColumnName("SMM_MNS_NUM");
                entity.Property(e => e.SmmMnsSerie)
                    .HasColumnName("SMM_MNS_SERIE");
                entity.Property(e => e.SmmMogCodAjuste)
                    .HasColumnName("SMM_MOG_COD_AJUSTE");
                entity.Property(e => e.SmmMotCodCancelRpi)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_mot_cod_cancel_rpi");
                entity.Property(e => e.SmmMotTipoCancelRpi)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_mot_tipo_cancel_rpi");
                entity.Property(e => e.SmmMotivoCancela)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("SMM_MOTIVO_CANCELA");
                // SmmMreq1, SmmMreq2 and SmmMreq3 each get the database default "S", so a new row
                // with these left null stores "S" in all three.
                entity.Property(e => e.SmmMreq1)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("SMM_MREQ_1");
                entity.Property(e => e.SmmMreq2)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("SMM_MREQ_2");
                entity.Property(e => e.SmmMreq3)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("SMM_MREQ_3");
                // smm_mte_idx lists SmmMteSerie before SmmMteSeq, so a filter on SmmMteSeq alone
                // cannot seek on it.
                entity.Property(e => e.SmmMteSeq)
                    .HasColumnName("SMM_MTE_SEQ");
                entity.Property(e => e.SmmMteSerie)
                    .HasColumnName("SMM_MTE_SERIE");
                entity.Property(e => e.SmmNoRecalc)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_NO_RECALC");
                entity.Property(e => e.SmmNumPai)
                    .HasColumnName("SMM_NUM_PAI");
                entity.Property(e => e.SmmObsAmostra)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("SMM_OBS_AMOSTRA");
                entity.Property(e => e.SmmObsCancelRpi)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("smm_obs_cancel_rpi");
                entity.Property(e => e.SmmObsPend)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("SMM_OBS_PEND");
                entity.Property(e => e.SmmOrdemAih)
                    .HasColumnName("SMM_ORDEM_AIH");
                entity.Property(e => e.SmmPOsmNum)
                    .HasColumnName("SMM_P_OSM_NUM");
                entity.Property(e => e.SmmPOsmSerie)
                    .HasColumnName("SMM_P_OSM_SERIE");
                entity.Property(e => e.SmmPSmmNum)
                    .HasColumnName("SMM_P_SMM_NUM");
                entity.Property(e => e.SmmPacReg)
                    .HasColumnName("SMM_PAC_REG");
                entity.Property(e => e.SmmPacote)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("SMM_PACOTE");
                entity.Property(e => e.SmmPaiSmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_PAI_SMK_COD");
                entity.Property(e => e.SmmPaiSmkTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_PAI_SMK_TIPO");
                // numeric(6, 2) keeps hundredths and tops out at 9999.99.
                entity.Property(e => e.SmmPercReduc)
                    .HasColumnType("numeric(6, 2)")
                    .HasColumnName("SMM_PERC_REDUC");
                // numeric(20, 10) allows ten integer digits and ten decimals, the same store type
                // as SmmVlrSemReduc further down.
                entity.Property(e => e.SmmPercReducVlrBase)
                    .HasColumnType("numeric(20, 10)")
                    .HasColumnName("SMM_PERC_REDUC_VLR_BASE");
                entity.Property(e => e.SmmPreCcv)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("SMM_PRE_CCV");
                entity.Property(e => e.SmmPreCcvAut)
                    .HasMaxLength(15)
                    .IsUnicode(false)
                    .HasColumnName("smm_pre_ccv_aut");
                entity.Property(e => e.SmmPreCcvBk)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("SMM_PRE_CCV_BK");
                entity.Property(e => e.SmmPrecoCusto)
                    .HasColumnName("SMM_PRECO_CUSTO");
                // numeric(6, 0) holds whole numbers up to 999,999.
                entity.Property(e => e.SmmProCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("SMM_PRO_COD");
                // numeric(5, 0) holds whole numbers up to 99,999.
                entity.Property(e => e.SmmPscNum)
                    .HasColumnType("numeric(5, 0)")
                    .HasColumnName("SMM_PSC_NUM");
                // SmmQt stores whole quantities up to 99,999,999, while SmmQtFrac next to it keeps
                // two decimals and tops out at 9999.99.
                entity.Property(e => e.SmmQt)
                    .HasColumnType("numeric(8, 0)")
                    .HasColumnName("SMM_QT");
                entity.Property(e => e.SmmQtFrac)
                    .HasColumnType("numeric(6, 2)")
                    .HasColumnName("SMM_QT_FRAC");
                entity.Property(e => e.SmmRciNum)
                    .HasColumnName("SMM_RCI_NUM");
                entity.Property(e => e.SmmRciSerie)
                    .HasColumnName("SMM_RCI_SERIE");
                entity.Property(e => e.SmmRecipienteLsf)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_RECIPIENTE_LSF");
                entity.Property(e => e.SmmRep)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_REP");
                entity.Property(e => e.SmmRpiNum)
                    .HasColumnName("SMM_RPI_NUM");
                entity.Property(e => e.SmmRpiSerie)
                    .HasColumnName("SMM_RPI_SERIE");
                entity.Property(e => e.SmmRx)
                    .HasColumnName("SMM_RX");
                entity.Property(e => e.SmmSeimiVacina)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_SEIMI_VACINA");
                entity.Property(e => e.SmmSenha)
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnName("SMM_SENHA");
                entity.Property(e => e.SmmSenhaAtendente)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("SMM_SENHA_ATENDENTE");
                entity.Property(e => e.SmmSenhaDthrLib)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_SENHA_DTHR_LIB");
                entity.Property(e => e.SmmSenhaDthrValid)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_SENHA_DTHR_VALID");
                entity.Property(e => e.SmmSenhaFinal)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_senha_final");
                entity.Property(e => e.SmmSeqAmostra)
                    .HasColumnName("SMM_SEQ_AMOSTRA");
                entity.Property(e => e.SmmSequencial)
                    .HasColumnName("smm_sequencial");
                entity.Property(e => e.SmmSequencialAutorizado)
                    .HasColumnName("smm_sequencial_autorizado");
                entity.Property(e => e.SmmSfat)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_SFAT");
                entity.Property(e => e.SmmSmaNum)
                    .HasColumnName("SMM_SMA_NUM");
                entity.Property(e => e.SmmSmaSerie)
                    .HasColumnName("SMM_SMA_SERIE");
                // numeric(14, 4) gives ten integer digits and four decimals, up to
                // 9,999,999,999.9999.
                entity.Property(e => e.SmmSmkPrecoCusto)
                    .HasColumnType("numeric(14, 4)")
                    .HasColumnName("SMM_SMK_PRECO_CUSTO");
                entity.Property(e => e.SmmSoIndAproveita)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_SO_IND_APROVEITA");
                entity.Property(e => e.SmmStatusB2bIntegracao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_status_b2b_integracao");
                entity.Property(e => e.SmmStatusConfirmacao)
                    .HasMaxLength(25)
                    .IsUnicode(false)
                    .HasColumnName("smm_status_confirmacao");
                entity.Property(e => e.SmmStr)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_STR");
                // varchar(16) holds at most sixteen characters, and longer input is rejected on
                // save.
                entity.Property(e => e.SmmSusNfCnpj)
                    .HasMaxLength(16)
                    .IsUnicode(false)
                    .HasColumnName("SMM_SUS_NF_CNPJ");
                entity.Property(e => e.SmmSusNfCnpjFabric)
                    .HasMaxLength(16)
                    .IsUnicode(false)
                    .HasColumnName("SMM_SUS_NF_CNPJ_FABRIC");
                entity.Property(e => e.SmmSusNfLote)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_SUS_NF_LOTE");
                entity.Property(e => e.SmmSusNfNum)
                    .HasColumnName("SMM_SUS_NF_NUM");
                entity.Property(e => e.SmmSusNfSerie)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_SUS_NF_SERIE");
                entity.Property(e => e.SmmSusProcEsp)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_SUS_PROC_ESP");
                entity.Property(e => e.SmmSusRegAnvisa)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("SMM_SUS_REG_ANVISA");
                // This is char(2), so a one-character value reads back padded with one space.
                entity.Property(e => e.SmmSusVinculo)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_sus_vinculo");
                // This is char(3), so "AB" reads back as "AB " with a trailing space. SmmTabCodBk
                // below has the same width but is varchar(3) and keeps "AB" unpadded.
                entity.Property(e => e.SmmTabCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_TAB_COD");
                entity.Property(e => e.SmmTabCodBk)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("SMM_TAB_COD_BK");
                entity.Property(e => e.SmmTamSubconta)
                    .HasColumnName("SMM_TAM_SUBCONTA");
                entity.Property(e => e.SmmTipResult)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("smm_tip_result");
                entity.Property(e => e.SmmTipoFatura)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_TIPO_FATURA");
                entity.Property(e => e.SmmTissGuiaOperadora)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("smm_tiss_guia_operadora");
                entity.Property(e => e.SmmTissIndGuiaItem)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_TISS_IND_GUIA_ITEM");
                entity.Property(e => e.SmmTissMdl)
                    .HasColumnName("SMM_TISS_MDL");
                entity.Property(e => e.SmmTissOdontoDente)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("SMM_TISS_ODONTO_DENTE");
                entity.Property(e => e.SmmTissOdontoFace)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("SMM_TISS_ODONTO_FACE");
                entity.Property(e => e.SmmTissOdontoRegiao)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("SMM_TISS_ODONTO_REGIAO");
                entity.Property(e => e.SmmTissStatAut)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("SMM_TISS_STAT_AUT");
                entity.Property(e => e.SmmTissTecnica)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_TISS_TECNICA");
                entity.Property(e => e.SmmToken)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("smm_token");
                // char(1) pairs with the char(8) SmmCod as the foreign key of smm_smk_fk, and both
                // columns also appear in smm_rcl_idx and smm_dthr_idx.
                entity.Property(e => e.SmmTpcod)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_TPCOD");
                entity.Property(e => e.SmmUsrLoginColeta)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_USR_LOGIN_COLETA");
                entity.Property(e => e.SmmUsrLoginLanc)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_USR_LOGIN_LANC");
                entity.Property(e => e.SmmVacDthrLanc)
                    .HasColumnType("datetime")
                    .HasColumnName("SMM_VAC_DTHR_LANC");
                entity.Property(e => e.SmmVacLocalApl)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_VAC_LOCAL_APL");
                entity.Property(e => e.SmmVacUsrApl)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_VAC_USR_APL");
                entity.Property(e => e.SmmVacUsrLanc)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_VAC_USR_LANC");
                entity.Property(e => e.SmmVacViaApl)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_VAC_VIA_APL");
                entity.Property(e => e.SmmVcnDose)
                    .HasColumnName("smm_vcn_dose");
                entity.Property(e => e.SmmViaAcesso)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("SMM_VIA_ACESSO");
                // numeric(10, 2) keeps two decimals, up to 99,999,999.99, unlike the four decimals
                // of SmmCustoOper.
                entity.Property(e => e.SmmVlCustoOper)
                    .HasColumnType("numeric(10, 2)")
                    .HasColumnName("SMM_VL_CUSTO_OPER");
                entity.Property(e => e.SmmVlFilme)
                    .HasColumnType("numeric(10, 2)")
                    .HasColumnName("SMM_VL_FILME");
                // numeric(4, 0) holds whole numbers from -9999 to 9999.
                entity.Property(e => e.SmmVlch)
                    .HasColumnType("numeric(4, 0)")
                    .HasColumnName("SMM_VLCH");
                entity.Property(e => e.SmmVlr)
                    .HasColumnName("SMM_VLR");
                entity.Property(e => e.SmmVlrCopartic)
                    .HasColumnName("SMM_VLR_COPARTIC");
                entity.Property(e => e.SmmVlrDesconto)
                    .HasColumnName("SMM_VLR_DESCONTO");
                entity.Property(e => e.SmmVlrEstorno)
                    .HasColumnName("SMM_VLR_ESTORNO");
                entity.Property(e => e.SmmVlrHoraEsp)
                    .HasColumnName("smm_vlr_hora_esp");
                entity.Property(e => e.SmmVlrSemReduc)
                    .HasColumnType("numeric(20, 10)")
                    .HasColumnName("smm_vlr_sem_reduc");
                // varchar(6) stores at most six characters without padding.
                entity.Property(e => e.SmmYymm)
                    .HasMaxLength(6)
                    .IsUnicode(false)
                    .HasColumnName("SMM_YYMM");

                // Each foreign key here is paired with its own collection on the principal side.
                // This lets EF Core keep several relationships apart when they point at the same
                // principal type, instead of merging them into one.
                entity.HasOne(d => d.SmmAuditoUsrLoginNavigation).WithMany(p => p.SmmSmmAuditoUsrLoginNavigations)
                    .HasForeignKey(d => d.SmmAuditoUsrLogin)
                    .HasConstraintName("smm_usr_aud_fk");

                // Without OnDelete, EF Core picks the delete behaviour from whether SmmAux is
                // nullable: optional relationships default to ClientSetNull and required ones to
                // Cascade.
                entity.HasOne(d => d.SmmAuxNavigation).WithMany(p => p.SmmSmmAuxNavigations)
                    .HasForeignKey(d => d.SmmAux)
                    .HasConstraintName("smm_psv1_fk");

                // The constraint name is what migrations give the foreign key. Once that
                // constraint exists, any non-null SmmCnvCod must match a row in the principal
                // table, or the save fails.
                entity.HasOne(d => d.SmmCnvCodNavigation).WithMany(p => p.Smms)
                    .HasForeignKey(d => d.SmmCnvCod)
                    .HasConstraintName("smm_cnv_fk");

                entity.HasOne(d => d.SmmLocCodNavigation).WithMany(p => p.Smms)
                    .HasForeignKey(d => d.SmmLocCod)
                    .HasConstraintName("smm_loc_fk");

                // With ClientSetNull, deleting a tracked principal makes EF Core null out SmmMed
                // on the Smm rows loaded in the context. The database constraint itself takes no
                // action, so deleting a principal still referenced by rows that are not loaded
                // fails with a constraint error.
                entity.HasOne(d => d.SmmMedNavigation).WithMany(p => p.SmmSmmMedNavigations)
                    .HasForeignKey(d => d.SmmMed)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("smm_psv_fk");

                // Joins from the patient side on SmmPacReg can use any of the three indexes that
                // lead with this column.
                entity.HasOne(d => d.SmmPacRegNavigation).WithMany(p => p.Smms)
                    .HasForeignKey(d => d.SmmPacReg)
                    .HasConstraintName("smm_pac_fk");

                entity.HasOne(d => d.SmmRepNavigation).WithMany(p => p.SmmSmmRepNavigations)
                    .HasForeignKey(d => d.SmmRep)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("smm_usr_fk");

                entity.HasOne(d => d.SmmStrNavigation).WithMany(p => p.Smms)
                    .HasForeignKey(d => d.SmmStr)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("smm_str_fk");

                entity.HasOne(d => d.SmmUsrLoginLancNavigation).WithMany(p => p.SmmSmmUsrLoginLancNavigations)
                    .HasForeignKey(d => d.SmmUsrLoginLanc)
                    .HasConstraintName("smm_usr_fk2");

                entity.HasOne(d => d.SmmVacUsrLancNavigation).WithMany(p => p.SmmSmmVacUsrLancNavigations)
                    .HasForeignKey(d => d.SmmVacUsrLanc)
                    .HasConstraintName("smm_vac_usr_lanc_fk");

                // The foreign key columns are matched by position to the principal key of Osm, so
                // SmmOsm then SmmOsmSerie must follow that key's own order. The lookup can seek
                // through the clustered index because SmmOsmSerie and SmmOsm lead it.
                entity.HasOne(d => d.Osm).WithMany(p => p.Smms)
                    .HasForeignKey(d => new { d.SmmOsm, d.SmmOsmSerie })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("smm_osm_fk");

                // This composite key and the one below both pair a char(1) type with a char(8)
                // code, so each matches the same two-part key on the principal type. The reference
                // is Smk and the principal collection is SmmSmks.
                entity.HasOne(d => d.Smk).WithMany(p => p.SmmSmks)
                    .HasForeignKey(d => new { d.SmmPaiSmkTipo, d.SmmPaiSmkCod })
                    .HasConstraintName("smm_smk1_fk");

                // This is a second relationship to the same principal type, keyed by SmmTpcod and
                // SmmCod, with its own navigation pair so it stays separate from smm_smk1_fk.
                // Because it uses ClientSetNull, deleting the principal only nulls these columns
                // on tracked rows.
                entity.HasOne(d => d.SmkNavigation).WithMany(p => p.SmmSmkNavigations)
                    .HasForeignKey(d => new { d.SmmTpcod, d.SmmCod })
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("smm_smk_fk");
            });
    }
}
