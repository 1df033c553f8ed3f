/*
 * Maps the Str entity to the STR table for Entity Framework Core, covering its key, column names
 * and types, default values, indexes and foreign-key relationships. Both ConfigureStr overloads
 * end in Configure, so the mapping is written once; the parameterless overload passes the string
 * "image" and the other passes the caller's string unchanged. Everything happens inside one
 * Entity<Str> callback, where each fluent call adds facets to the same entity builder. The order
 * of the calls inside that callback does not matter. The order that does matter is that this runs
 * while the model is being built, before a context first uses it.
 */
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Configures the mapping of the 'STR' table to its entity
/// </summary>

    public static class StrModelBuilderExtensions
    {
        /// <summary>
        /// Parameterless overload for callers that have no binary type to give; it hands "image" to
        /// Configure as tipoBinario.
        /// </summary>
        public static void ConfigureStr(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Overload that forwards the caller's tipoBinario string to Configure without checking or
        /// changing it.
        /// </summary>
        public static void ConfigureStr(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Also a public extension method on ModelBuilder, so it can be called directly as
        /// modelBuilder.Configure(...). Calling it more than once sets the same facets again on the
        /// same entity type rather than adding a second mapping.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            // Every configuration call in this lambda goes to the one EntityTypeBuilder for Str,
            // so adding a property here extends the existing mapping.
            modelBuilder.Entity<Str>(entity =>
            {
                // StrCod is the primary key, and pk_str is the constraint name EF uses in
                // migrations and generated SQL. The key column's shape is set further down; EF
                // merges both into the same property.
                entity.HasKey(e => e.StrCod).HasName("pk_str");
                // Properties with only a column name, like these three, take their store type and
                // nullability from the CLR type of the property on Str by EF convention.
                entity.Property(e => e.StrIndMstr).HasColumnName("STR_IND_MSTR");
                entity.Property(e => e.StrCdeCod).HasColumnName("STR_CDE_COD");
                entity.Property(e => e.StrCmpCod).HasColumnName("STR_CMP_COD");

                // Binds the entity to the STR table. This call can sit anywhere in the lambda
                // because EF applies it to the whole entity type.
                entity.ToTable("STR");

                // Non-unique index named STR_TIPO_IDX on the one-character type column. Several
                // rows may share a StrTipo value.
                entity.HasIndex(e => e.StrTipo, "STR_TIPO_IDX");

                // Composite index whose columns follow the anonymous type's member order: StrNome
                // first, then StrCod. A lookup by name alone can use it, but a lookup by StrCod
                // alone cannot use it as a leading column. Because StrCod is the key, each (name,
                // code) pair in the index is distinct.
                entity.HasIndex(e => new { e.StrNome, e.StrCod }, "str_nome");

                // Index on the column behind the StrRotaStrCodNavigation self-reference, so joins
                // and lookups on that foreign key don't scan STR.
                entity.HasIndex(e => e.StrRotaStrCod, "str_rota_str_cod_idx");

                // The key is a fixed-length, non-Unicode, three-character column. Each foreign-key
                // column below that points back to Str (StrAtend, StrDuplicStrCod, StrRnStrCod,
                // StrRotaStrCod, StrStrCod, StrTrakStrLocAtd) repeats this exact shape so its
                // values compare with the key. Changing one without the others would make the
                // types disagree.
                entity.Property(e => e.StrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_COD");
                // Foreign key to another Str row through StrAtendNavigation; it uses the same
                // three-character fixed-length shape as StrCod.
                entity.Property(e => e.StrAtend)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_ATEND");
                entity.Property(e => e.StrAuxDef).HasColumnName("str_aux_def");
                // With HasDefaultValue("N"), EF treats a null string on insert as "let the store
                // decide" and leaves the column out of the INSERT. So a new Str with
                // StrB2bIndAtualizaItem = null is saved as "N", not null. The same applies to
                // every other property here that has a default.
                entity.Property(e => e.StrB2bIndAtualizaItem)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("STR_B2B_IND_ATUALIZA_ITEM");
                // One-character fixed-length flag with no default. A null value is sent as null on
                // insert, unlike the defaulted flags around it.
                entity.Property(e => e.StrB2bIndContador)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_b2b_ind_contador");
                entity.Property(e => e.StrB2bIndResultLib)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_b2b_ind_result_lib");
                // This one-character column has no IsFixedLength, so it maps to a variable-length
                // type, unlike most flags here. Adding IsFixedLength would change the column type
                // in a migration.
                entity.Property(e => e.StrB2bStDef)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("str_b2b_st_def");
                entity.Property(e => e.StrBloqueiaComWs)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("str_bloqueia_com_ws");
                // Free-text column limited to 255 non-Unicode characters. The length feeds the
                // column type and the parameter size EF uses.
                entity.Property(e => e.StrCamposCtlBloq)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("STR_CAMPOS_CTL_BLOQ");
                entity.Property(e => e.StrCateg)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_CATEG");
                entity.Property(e => e.StrCc)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_CC");
                // Defaults to "S" when inserted with null, where most other defaulted flags use
                // "N".
                entity.Property(e => e.StrCcihMonitor)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("STR_CCIH_MONITOR");
                entity.Property(e => e.StrCcihSigla)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("STR_CCIH_SIGLA");
                entity.Property(e => e.StrCcrCodRecep)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_CCR_COD_RECEP");
                // numeric(6, 0) holds whole numbers of up to six digits, from -999999 to 999999,
                // with no decimal part.
                entity.Property(e => e.StrCctCodReceita)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("STR_CCT_COD_RECEITA");
                entity.Property(e => e.StrCmlCnvCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_CML_CNV_COD");
                // numeric(10, 4) keeps four digits after the point and six before it. For example,
                // 12.34567 is stored rounded to four places, and the largest value is 999999.9999.
                entity.Property(e => e.StrCmlPercValor)
                    .HasColumnType("numeric(10, 4)")
                    .HasColumnName("STR_CML_PERC_VALOR");
                entity.Property(e => e.StrCodEstrut)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("STR_COD_ESTRUT");
                entity.Property(e => e.StrCodExterno)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("STR_COD_EXTERNO");
                entity.Property(e => e.StrCodFilialMicrosiga)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("STR_COD_FILIAL_MICROSIGA");
                entity.Property(e => e.StrCodUnidade)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_COD_UNIDADE");
                entity.Property(e => e.StrCodorg)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("STR_CODORG");
                entity.Property(e => e.StrDiaSemanaExp)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_DIA_SEMANA_EXP");
                entity.Property(e => e.StrDicomStationAetitle)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("STR_DICOM_STATION_AETITLE");
                // Self-reference to another STR row, matched to the key shape and paired with the
                // str_duplic_fk relationship below.
                entity.Property(e => e.StrDuplicStrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_DUPLIC_STR_COD");
                entity.Property(e => e.StrDzsetCodigo)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_DZSET_CODIGO");
                entity.Property(e => e.StrDzsetEsp)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_DZSET_ESP");
                entity.Property(e => e.StrEmpCod).HasColumnName("STR_EMP_COD");
                entity.Property(e => e.StrEmpMatrizLabet).HasColumnName("str_emp_matriz_labet");
                // numeric(5, 0) allows integers up to 99999 in magnitude.
                entity.Property(e => e.StrEmsCodEstab)
                    .HasColumnType("numeric(5, 0)")
                    .HasColumnName("STR_EMS_COD_ESTAB");
                entity.Property(e => e.StrEmsPortador)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("STR_EMS_PORTADOR");
                entity.Property(e => e.StrEmsUnidNegocio)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("STR_EMS_UNID_NEGOCIO");
                entity.Property(e => e.StrEnfermId)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_ENFERM_ID");
                entity.Property(e => e.StrEpeCod).HasColumnName("STR_EPE_COD");
                entity.Property(e => e.StrEstDemMensal).HasColumnName("str_est_dem_mensal");
                entity.Property(e => e.StrExpNefroPadrao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("STR_EXP_NEFRO_PADRAO");
                entity.Property(e => e.StrFleColeta).HasColumnName("STR_FLE_COLETA");
                entity.Property(e => e.StrFleVacina).HasColumnName("STR_FLE_VACINA");
                entity.Property(e => e.StrGeapLocalAtend)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_GEAP_LOCAL_ATEND");
                // The six StrHsrCod columns share one pattern, with a numeric suffix in both the
                // property and the column name. Their types come from the CLR properties by
                // convention.
                entity.Property(e => e.StrHsrCod1).HasColumnName("STR_HSR_COD_1");
                entity.Property(e => e.StrHsrCod2).HasColumnName("STR_HSR_COD_2");
                entity.Property(e => e.StrHsrCod3).HasColumnName("STR_HSR_COD_3");
                entity.Property(e => e.StrHsrCod4).HasColumnName("STR_HSR_COD_4");
                entity.Property(e => e.StrHsrCod5).HasColumnName("STR_HSR_COD_5");
                entity.Property(e => e.StrHsrCod6).HasColumnName("STR_HSR_COD_6");
                // numeric(8, 0) foreign key for the StrImgCodNavigation relationship below. Its
                // type has to stay compatible with the key of the entity that exposes the Strs
                // collection.
                entity.Property(e => e.StrImgCod)
                    .HasColumnType("numeric(8, 0)")
                    .HasColumnName("STR_IMG_COD");
                entity.Property(e => e.StrImpMetodo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_imp_metodo");
                entity.Property(e => e.StrImportaOrp)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("STR_IMPORTA_ORP");
                // Defaults to "D" when inserted with null, a different default from the S/N flags.
                entity.Property(e => e.StrIndAloc)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("D")
                    .HasColumnName("STR_IND_ALOC");
                entity.Property(e => e.StrIndAplOsBxa)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_IND_APL_OS_BXA");
                entity.Property(e => e.StrIndAppfilaespera)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_ind_appfilaespera");
                entity.Property(e => e.StrIndArquivo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_ind_arquivo");
                entity.Property(e => e.StrIndB2bSepara)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("STR_IND_B2B_SEPARA");
                entity.Property(e => e.StrIndB2bUrg)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_IND_B2B_URG");
                entity.Property(e => e.StrIndBloqLibAuto)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_IND_BLOQ_LIB_AUTO");
                entity.Property(e => e.StrIndColetaDom)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("str_ind_coleta_dom");
                entity.Property(e => e.StrIndCoord)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_IND_COORD");
                entity.Property(e => e.StrIndDispVaga)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("STR_IND_DISP_VAGA");
                entity.Property(e => e.StrIndExpNomeSocial)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_ind_exp_nome_social");
                entity.Property(e => e.StrIndExportaCih)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("STR_IND_EXPORTA_CIH");
                entity.Property(e => e.StrIndLaudoBloco)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_IND_LAUDO_BLOCO");
                // Also variable length despite holding a single character, like StrB2bStDef and
                // StrExpNefroPadrao.
                entity.Property(e => e.StrIndMostrarRede)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .HasColumnName("str_ind_mostrar_rede");
                entity.Property(e => e.StrIndPacoteAberto)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("STR_IND_PACOTE_ABERTO");
                entity.Property(e => e.StrIndPorteSetor)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_IND_PORTE_SETOR");
                entity.Property(e => e.StrIndPscProcGeraOs)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("STR_IND_PSC_PROC_GERA_OS");
                entity.Property(e => e.StrIndRateio)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("STR_IND_RATEIO");
                entity.Property(e => e.StrIndTamMult)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_IND_TAM_MULT");
                entity.Property(e => e.StrIndUnidAberta)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_IND_UNID_ABERTA");
                entity.Property(e => e.StrIndVacina)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("str_ind_vacina");
                entity.Property(e => e.StrIndWeblaudos)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("STR_IND_WEBLAUDOS");
                // Latitude and longitude are stored as text of up to 32 characters, not as
                // numbers, so any parsing or range checking happens outside this mapping.
                entity.Property(e => e.StrLatitude)
                    .HasMaxLength(32)
                    .IsUnicode(false)
                    .HasColumnName("STR_LATITUDE");
                entity.Property(e => e.StrLaudoEmail)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("STR_LAUDO_EMAIL");
                entity.Property(e => e.StrLocalUtilizacaoIpasgo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_local_utilizacao_ipasgo");
                entity.Property(e => e.StrLongitude)
                    .HasMaxLength(32)
                    .IsUnicode(false)
                    .HasColumnName("STR_LONGITUDE");
                // Fixed length means the database pads short values with spaces. For example,
                // "ABC" comes back as "ABC" followed by 37 spaces, so an in-memory C# comparison
                // against the untrimmed string fails even when a SQL equality matches. This column
                // also leads the str_nome index.
                entity.Property(e => e.StrNome)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_NOME");
                entity.Property(e => e.StrObs)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("STR_OBS");
                entity.Property(e => e.StrOrdemExp).HasColumnName("STR_ORDEM_EXP");
                entity.Property(e => e.StrOutrosUnidProd)
                    .HasMaxLength(60)
                    .IsUnicode(false)
                    .HasColumnName("STR_OUTROS_UNID_PROD");
                // numeric(1, 0) holds a single digit, from -9 to 9.
                entity.Property(e => e.StrPadraoPreco)
                    .HasColumnType("numeric(1, 0)")
                    .HasColumnName("STR_PADRAO_PRECO");
                entity.Property(e => e.StrPalmId).HasColumnName("STR_PALM_ID");
                entity.Property(e => e.StrPexPedInt)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_PEX_PED_INT");
                entity.Property(e => e.StrPlanoCentroCusto)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .HasColumnName("STR_PLANO_CENTRO_CUSTO");
                // Defaults to "E" when inserted with null.
                entity.Property(e => e.StrProdAux)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("E")
                    .HasColumnName("STR_PROD_AUX");
                // Same three-character fixed shape as StrCod, but no relationship is declared for
                // it in this method, so EF treats it as a plain column with no navigation.
                entity.Property(e => e.StrProntStrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_pront_str_cod");
                // Foreign-key column for StrPsvDefNavigation; its store type comes from the CLR
                // type by convention.
                entity.Property(e => e.StrPsvDef).HasColumnName("STR_PSV_DEF");
                entity.Property(e => e.StrQstCod)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("str_qst_cod");
                entity.Property(e => e.StrResp).HasColumnName("STR_RESP");
                entity.Property(e => e.StrResultSemCodOrg)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("str_result_sem_cod_org");
                // Column names mix upper and lower case exactly as they appear in the table. EF
                // emits these identifiers as written, so changing their case changes the generated
                // SQL.
                entity.Property(e => e.StrUtc)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("str_utc");
                // Self-referencing foreign key used by the str_rn_str_fk relationship.
                entity.Property(e => e.StrRnStrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_RN_STR_COD");
                entity.Property(e => e.StrRotCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_ROT_COD");
                // Self-referencing foreign key, indexed by str_rota_str_cod_idx above and joined
                // through StrRotaStrCodNavigation.
                entity.Property(e => e.StrRotaStrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_ROTA_STR_COD");
                entity.Property(e => e.StrSerieNf)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .HasColumnName("STR_SERIE_NF");
                entity.Property(e => e.StrSeriePront).HasColumnName("STR_SERIE_PRONT");
                entity.Property(e => e.StrSigla)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("STR_SIGLA");
                entity.Property(e => e.StrSmaGeraOs)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_SMA_GERA_OS");
                entity.Property(e => e.StrSolicBaixa)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_SOLIC_BAIXA");
                entity.Property(e => e.StrSolicSbaDestino)
                    .HasMaxLength(6)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_solic_sba_destino");
                entity.Property(e => e.StrStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_STATUS");
                entity.Property(e => e.StrStatusObs)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("STR_STATUS_OBS");
                entity.Property(e => e.StrStatusTreina)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .HasColumnName("STR_STATUS_TREINA");
                // Self-referencing foreign key behind StrStrCodNavigation and the str_str_fk
                // constraint.
                entity.Property(e => e.StrStrCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_STR_COD");
                entity.Property(e => e.StrStrCoord)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_STR_COORD");
                entity.Property(e => e.StrSusRpaFolhaIni).HasColumnName("STR_SUS_RPA_FOLHA_INI");
                entity.Property(e => e.StrSusRpaNome)
                    .HasMaxLength(100)
                    .IsUnicode(false)
                    .HasColumnName("STR_SUS_RPA_NOME");
                entity.Property(e => e.StrTabCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_tab_cod");
                entity.Property(e => e.StrTamIndApraza)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("str_tam_ind_apraza");
                entity.Property(e => e.StrTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_TIPO");
                entity.Property(e => e.StrTipoAtende)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("N")
                    .HasColumnName("STR_TIPO_ATENDE");
                entity.Property(e => e.StrTpUnidade)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("STR_TP_UNIDADE");
                // Longest identifier column here, 220 non-Unicode characters and variable length.
                entity.Property(e => e.StrTrakId)
                    .HasMaxLength(220)
                    .IsUnicode(false)
                    .HasColumnName("STR_TRAK_ID");
                entity.Property(e => e.StrTrakSbaSolic)
                    .HasMaxLength(6)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_TRAK_SBA_SOLIC");
                // Self-referencing foreign key for StrTrakStrLocAtdNavigation, again shaped like
                // StrCod.
                entity.Property(e => e.StrTrakStrLocAtd)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("STR_TRAK_STR_LOC_ATD");
                entity.Property(e => e.StrUnbhLocUso)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("STR_UNBH_LOC_USO");
                entity.Property(e => e.StrUnbhLocat)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("STR_UNBH_LOCAT");
                entity.Property(e => e.StrUnimedSolCateg)
                    .HasMaxLength(40)
                    .IsUnicode(false)
                    .HasColumnName("STR_UNIMED_SOL_CATEG");
                entity.Property(e => e.StrUnimedSolCategCod)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("STR_UNIMED_SOL_CATEG_COD");
                // Last scalar property; like the other facet-free properties, its type comes from
                // the entity's CLR type.
                entity.Property(e => e.StrUti12PsvDefault).HasColumnName("STR_UTI12_PSV_DEFAULT");

                // Each HasOne on a Str navigation paired with an Inverse collection on Str is a
                // self-relationship from one STR row to many others. Giving each one its own
                // inverse collection keeps EF from merging two relationships onto the same
                // navigation.
                entity.HasOne(d => d.StrAtendNavigation).WithMany(p => p.InverseStrAtendNavigation)
                    .HasForeignKey(d => d.StrAtend)
                    .HasConstraintName("str_atend_fk");

                entity.HasOne(d => d.StrDuplicStrCodNavigation).WithMany(p => p.InverseStrDuplicStrCodNavigation)
                    .HasForeignKey(d => d.StrDuplicStrCod)
                    .HasConstraintName("str_duplic_fk");

                // Many Str rows can reference one row of another entity through StrImgCod; that
                // entity reaches them through its Strs collection.
                entity.HasOne(d => d.StrImgCodNavigation).WithMany(p => p.Strs)
                    .HasForeignKey(d => d.StrImgCod)
                    .HasConstraintName("str_img_fk");

                // The constraint name str_psv1_pk is what EF uses for this foreign key in
                // migrations. It must match the database's constraint for scaffolding and
                // migrations to line up.
                entity.HasOne(d => d.StrPsvDefNavigation).WithMany(p => p.StrStrPsvDefNavigations)
                    .HasForeignKey(d => d.StrPsvDef)
                    .HasConstraintName("str_psv1_pk");

                // ClientSetNull means that when the referenced row is deleted while its Str
                // dependents are tracked, EF sets StrResp to null on them. The database constraint
                // is not configured to cascade, so untracked dependent rows are left to the
                // database to handle.
                entity.HasOne(d => d.StrRespNavigation).WithMany(p => p.StrStrRespNavigations)
                    .HasForeignKey(d => d.StrResp)
                    .OnDelete(DeleteBehavior.ClientSetNull)
                    .HasConstraintName("str_psv_fk");

                // Self-relationship through StrRnStrCod with constraint str_rn_str_fk; no delete
                // behaviour is set, so EF's default for this relationship applies.
                entity.HasOne(d => d.StrRnStrCodNavigation).WithMany(p => p.InverseStrRnStrCodNavigation)
                    .HasForeignKey(d => d.StrRnStrCod)
                    .HasConstraintName("str_rn_str_fk");

                // Self-relationship through StrRotaStrCod; the index declared earlier covers this
                // foreign-key column.
                entity.HasOne(d => d.StrRotaStrCodNavigation).WithMany(p => p.InverseStrRotaStrCodNavigation)
                    .HasForeignKey(d => d.StrRotaStrCod)
                    .HasConstraintName("str_rota_fk");

                // Self-relationship through StrStrCod, exposed on the other side as
                // InverseStrStrCodNavigation.
                entity.HasOne(d => d.StrStrCodNavigation).WithMany(p => p.InverseStrStrCodNavigation)
                    .HasForeignKey(d => d.StrStrCod)
                    .HasConstraintName("str_str_fk");

                // Last self-relationship, through StrTrakStrLocAtd; its constraint name
                // str_trak_str_fk must match the database's.
                entity.HasOne(d => d.StrTrakStrLocAtdNavigation).WithMany(p => p.InverseStrTrakStrLocAtdNavigation)
                    .HasForeignKey(d => d.StrTrakStrLocAtd)
                    .HasConstraintName("str_trak_str_fk");
            });
        }
    }
