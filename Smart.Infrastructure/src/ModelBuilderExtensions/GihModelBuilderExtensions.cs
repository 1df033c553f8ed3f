/*
 * Maps the Gih entity onto the GIH table for Entity Framework Core. The mapping sets a four-column
 * composite key, two non-unique indexes, and the column name for each listed property. Where
 * needed it also sets the store type, length, Unicode and fixed-length settings, and one database
 * default. Both ConfigureGih overloads pass control to Configure, and the parameterless one
 * supplies "image" as tipoBinario. All the work happens inside one Entity<Gih> lambda that writes
 * into the ModelBuilder the caller passes in, so nothing is kept between calls.
 */
using Microsoft.EntityFrameworkCore;

using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions
{
    /// <summary>
    /// Static holder for the ModelBuilder extensions; it has no fields, so each call depends only
    /// on the builder and string it is handed.
    /// </summary>
    public static class GihModelBuilderExtensions
    {
        /// <summary>
        /// Entry point with no arguments: it forwards to Configure with the literal "image" as
        /// tipoBinario, so callers that pass nothing get that value.
        /// </summary>
        public static void ConfigureGih(this ModelBuilder modelBuilder)
        {
            Configure(modelBuilder, "image");
        }

        /// <summary>
        /// Lets the caller choose tipoBinario; the string is handed to Configure unchanged, with no
        /// check for null or empty.
        /// </summary>
        public static void ConfigureGih(this ModelBuilder modelBuilder, string tipoBinario)
        {
            Configure(modelBuilder, tipoBinario);
        }

        /// <summary>
        /// Public and itself an extension method, so modelBuilder.Configure(value) reaches the same
        /// code as the ConfigureGih overloads. Entity&lt;Gih&gt; adds Gih to the model if it is not
        /// there yet, then runs the lambda against that entity's builder. Calling it again
        /// reconfigures the same entity rather than adding a second one.
        /// </summary>
        public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
        {
            modelBuilder.Entity<Gih>(entity =>
            {
                // The row identity is the four values taken together, in this order, and the key
                // constraint is named gih_pk. Two rows may share GihPacReg as long as one of the
                // other three differs. EF Core tracks entities by this key, so changing its
                // members or their order changes which objects count as the same row.
                entity.HasKey(e => new { e.GihPacReg, e.GihHspNum, e.GihDthrIni, e.GihCnvCod })
                    .HasName("gih_pk");

                // No schema is given, so the table name GIH resolves in the model's default
                // schema.
                entity.ToTable("GIH");

                // HasIndex without IsUnique gives a non-unique index, so duplicate GihId values
                // are allowed and GihId does not act as an alternate key.
                entity.HasIndex(e => e.GihId, "gih_id_idx");

                // GihNumero leads this index. The index can serve filters on GihNumero alone or on
                // both columns, but not on GihCnvCod alone.
                entity.HasIndex(e => new { e.GihNumero, e.GihCnvCod }, "gih_numero_idx");

                // Key columns with only a name set take their store type from the property's CLR
                // type by convention.
                entity.Property(e => e.GihPacReg)
                    .HasColumnName("GIH_PAC_REG");

                entity.Property(e => e.GihHspNum)
                    .HasColumnName("GIH_HSP_NUM");

                // On SQL Server, datetime keeps time to about 1/300 of a second, so a DateTime
                // with finer ticks is rounded when saved. A key built from the unrounded in-memory
                // value may then fail to match the stored row.
                entity.Property(e => e.GihDthrIni)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_INI");

                // This key column is fixed-length, non-Unicode, and three characters wide (char(3)
                // on SQL Server). A shorter code such as "AB" is padded by the database and can
                // read back as "AB ", which differs from "AB" in in-memory string comparisons.
                entity.Property(e => e.GihCnvCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_CNV_COD");

                // Properties configured only with HasColumnName keep the store type EF Core
                // derives from their CLR type.
                entity.Property(e => e.GihAgmGNum)
                    .HasColumnName("GIH_AGM_G_NUM");

                entity.Property(e => e.GihAgmGSerie)
                    .HasColumnName("GIH_AGM_G_SERIE");

                // Variable-length, non-Unicode, at most 30 characters. EF Core does not check the
                // length before saving, so an overlong value is left to the database to reject.
                entity.Property(e => e.GihAtendente)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("GIH_ATENDENTE");

                // A one-character fixed-length indicator. The same HasMaxLength(1),
                // IsUnicode(false), IsFixedLength() pattern recurs for the other single-letter
                // flag columns below.
                entity.Property(e => e.GihAutStatus)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_AUT_STATUS");

                entity.Property(e => e.GihCapNum)
                    .HasColumnName("GIH_CAP_NUM");

                // Column names are given literally and mix upper and lower case, as here. Keep
                // each one exactly as written, because on a case-sensitive collation a changed
                // case names a different column.
                entity.Property(e => e.GihCapNumPai)
                    .HasColumnName("gih_cap_num_pai");

                entity.Property(e => e.GihCaqId)
                    .HasColumnName("GIH_CAQ_ID");

                // Eight fixed characters. A value shorter than eight is stored padded with
                // trailing spaces.
                entity.Property(e => e.GihCidCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_CID_COD");

                entity.Property(e => e.GihCidTip)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_CID_TIP");

                entity.Property(e => e.GihCleCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_CLE_COD");

                entity.Property(e => e.GihCleCodEscolha)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_CLE_COD_ESCOLHA");

                entity.Property(e => e.GihCopNum)
                    .HasColumnName("GIH_COP_NUM");

                entity.Property(e => e.GihCopSerie)
                    .HasColumnName("GIH_COP_SERIE");

                entity.Property(e => e.GihCpfAuditor)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("GIH_CPF_AUDITOR");

                entity.Property(e => e.GihDceId)
                    .HasColumnName("gih_dce_id");

                entity.Property(e => e.GihDceMsg)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("gih_dce_msg");

                entity.Property(e => e.GihDescExtra)
                    .HasMaxLength(60)
                    .IsUnicode(false)
                    .HasColumnName("GIH_DESC_EXTRA");

                // numeric(3, 0) holds whole numbers of up to three digits: 999 fits, while 1000
                // overflows the column and the database rejects the save.
                entity.Property(e => e.GihDias)
                    .HasColumnType("numeric(3, 0)")
                    .HasColumnName("GIH_DIAS");

                // Fixed-length at 255, so even a short value occupies and reads back as 255
                // characters padded with spaces. Trim before comparing.
                entity.Property(e => e.GihDiasAplicacao)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("gih_dias_aplicacao");

                // The datetime columns that follow have the same rounding to about 1/300 of a
                // second as GihDthrIni, though none of them is part of the key.
                entity.Property(e => e.GihDthrAlter)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_ALTER");

                entity.Property(e => e.GihDthrFim)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_FIM");

                entity.Property(e => e.GihDthrLanc)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_LANC");

                entity.Property(e => e.GihDthrLib)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_LIB");

                entity.Property(e => e.GihDthrLibOpme)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_LIB_OPME");

                entity.Property(e => e.GihDthrMarc)
                    .HasColumnType("datetime")
                    .HasColumnName("gih_dthr_marc");

                entity.Property(e => e.GihDthrSolic)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_SOLIC");

                entity.Property(e => e.GihDthrValid)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_VALID");

                entity.Property(e => e.GihDthrValidOpme)
                    .HasColumnType("datetime")
                    .HasColumnName("GIH_DTHR_VALID_OPME");

                entity.Property(e => e.GihEdlCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_EDL_COD");

                entity.Property(e => e.GihErro)
                    .HasMaxLength(255)
                    .IsUnicode(false)
                    .HasColumnName("GIH_ERRO");

                entity.Property(e => e.GihEscalaDoenca)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_ESCALA_DOENCA");

                entity.Property(e => e.GihEsquemaAdpCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_ESQUEMA_ADP_COD");

                entity.Property(e => e.GihEsquemaAdpTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_ESQUEMA_ADP_TIPO");

                entity.Property(e => e.GihFabricante)
                    .HasMaxLength(60)
                    .IsUnicode(false)
                    .HasColumnName("GIH_FABRICANTE");

                entity.Property(e => e.GihFechamento)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("gih_fechamento");

                // Unlike GihGerintTipoLeito below, this three-character column is not
                // fixed-length, so values are stored without padding.
                entity.Property(e => e.GihGerintInternPropria)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnName("gih_gerint_intern_propria");

                entity.Property(e => e.GihGerintProtOrigem)
                    .HasMaxLength(12)
                    .IsUnicode(false)
                    .HasColumnName("gih_gerint_prot_origem");

                entity.Property(e => e.GihGerintTipoLeito)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("gih_gerint_tipo_leito");

                entity.Property(e => e.GihGihId)
                    .HasColumnName("GIH_GIH_ID");

                entity.Property(e => e.GihHspNumAut)
                    .HasColumnName("GIH_HSP_NUM_AUT");

                entity.Property(e => e.GihId)
                    .HasColumnName("GIH_ID");

                entity.Property(e => e.GihIndAcatado)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_IND_ACATADO");

                // The database default "S" applies when EF Core inserts a row whose
                // GihIndGuiaSpsadt equals the CLR default. For a string that default is null, so
                // the column is left out of the INSERT and the row stores "S". A value set
                // explicitly, such as "N", is sent and stored as given.
                entity.Property(e => e.GihIndGuiaSpsadt)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasDefaultValue("S")
                    .HasColumnName("GIH_IND_GUIA_SPSADT");

                entity.Property(e => e.GihIndLimpar)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_IND_LIMPAR");

                entity.Property(e => e.GihIndMudanca)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_IND_MUDANCA");

                entity.Property(e => e.GihIpasgoAto)
                    .HasColumnName("gih_ipasgo_ato");

                entity.Property(e => e.GihIpasgoDthrFim)
                    .HasColumnType("datetime")
                    .HasColumnName("gih_ipasgo_dthr_fim");

                entity.Property(e => e.GihIpasgoDthrIni)
                    .HasColumnType("datetime")
                    .HasColumnName("gih_ipasgo_dthr_ini");

                entity.Property(e => e.GihIsencao)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("gih_isencao");

                // Stored in the text column type with no maximum length set here. Large
                // justifications fit, unlike GihObs below, which stops at 1000 characters.
                entity.Property(e => e.GihJustific)
                    .HasColumnType("text")
                    .HasColumnName("GIH_JUSTIFIC");

                entity.Property(e => e.GihMatCod)
                    .HasColumnName("GIH_MAT_COD");

                entity.Property(e => e.GihMatIndPacote)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_MAT_IND_PACOTE");

                entity.Property(e => e.GihMedBviCod)
                    .HasMaxLength(5)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_MED_BVI_COD");

                // numeric(20, 10) allows 10 digits before the point and 10 after, so
                // 1234567890.0123456789 fits exactly. Digits beyond the tenth decimal place are
                // not kept.
                entity.Property(e => e.GihMedDose)
                    .HasColumnType("numeric(20, 10)")
                    .HasColumnName("GIH_MED_DOSE");

                // The same precision as GihMedDose, so the calculated dose and the given dose
                // store to the same number of decimal places.
                entity.Property(e => e.GihMedDoseCalc)
                    .HasColumnType("numeric(20, 10)")
                    .HasColumnName("GIH_MED_DOSE_CALC");

                entity.Property(e => e.GihMedQFreq)
                    .HasColumnName("gih_med_q_freq");

                entity.Property(e => e.GihMedUnmCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_MED_UNM_COD");

                entity.Property(e => e.GihMedUnmCodCalc)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_MED_UNM_COD_CALC");

                entity.Property(e => e.GihNumAux)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("GIH_NUM_AUX");

                entity.Property(e => e.GihNumProrrog)
                    .HasColumnName("GIH_NUM_PRORROG");

                entity.Property(e => e.GihNumero)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("GIH_NUMERO");

                entity.Property(e => e.GihNumeroCerih)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnName("GIH_NUMERO_CERIH");

                // Non-Unicode text of up to 1000 characters. Characters outside the column's code
                // page may not survive the round trip.
                entity.Property(e => e.GihObs)
                    .HasMaxLength(1000)
                    .IsUnicode(false)
                    .HasColumnName("GIH_OBS");

                // numeric(14, 2) keeps two decimals and up to 12 digits before the point, so the
                // largest value it can hold is 999999999999.99.
                entity.Property(e => e.GihOpmeDescBoleto)
                    .HasColumnType("numeric(14, 2)")
                    .HasColumnName("GIH_OPME_DESC_BOLETO");

                entity.Property(e => e.GihOpmeTaxaComerc)
                    .HasColumnType("numeric(14, 2)")
                    .HasColumnName("GIH_OPME_TAXA_COMERC");

                entity.Property(e => e.GihOpmeTpPreco)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_OPME_TP_PRECO");

                entity.Property(e => e.GihOsmNum)
                    .HasColumnName("GIH_OSM_NUM");

                entity.Property(e => e.GihOsmSerie)
                    .HasColumnName("GIH_OSM_SERIE");

                entity.Property(e => e.GihPaiSmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_PAI_SMK_COD");

                entity.Property(e => e.GihPaiSmkTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_PAI_SMK_TIPO");

                entity.Property(e => e.GihPrazoAutoriz)
                    .HasColumnName("GIH_PRAZO_AUTORIZ");

                entity.Property(e => e.GihPreCcv)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .HasColumnName("GIH_PRE_CCV");

                // The three price columns share numeric(14, 2) with the OPME amounts above, so
                // they can be compared or summed without differences in scale.
                entity.Property(e => e.GihPrecoBoleto)
                    .HasColumnType("numeric(14, 2)")
                    .HasColumnName("GIH_PRECO_BOLETO");

                entity.Property(e => e.GihPrecoFatura)
                    .HasColumnType("numeric(14, 2)")
                    .HasColumnName("GIH_PRECO_FATURA");

                entity.Property(e => e.GihPrecoNf)
                    .HasColumnType("numeric(14, 2)")
                    .HasColumnName("GIH_PRECO_NF");

                entity.Property(e => e.GihPsvCod)
                    .HasColumnName("GIH_PSV_COD");

                entity.Property(e => e.GihPsvSolic)
                    .HasColumnName("GIH_PSV_SOLIC");

                // numeric(6, 0) holds whole quantities from 0 up to 999999 (negatives too, down to
                // -999999). A fractional quantity such as 2.5 loses its decimal part in storage.
                entity.Property(e => e.GihQtde)
                    .HasColumnType("numeric(6, 0)")
                    .HasColumnName("GIH_QTDE");

                entity.Property(e => e.GihQtdeRealiz)
                    .HasColumnName("GIH_QTDE_REALIZ");

                entity.Property(e => e.GihQtdeSolic)
                    .HasColumnName("GIH_QTDE_SOLIC");

                entity.Property(e => e.GihSapCod)
                    .HasColumnName("GIH_SAP_COD");

                // Twenty fixed characters, so a shorter value is stored padded. A value read back
                // may carry trailing spaces that the value originally sent did not have.
                entity.Property(e => e.GihSenha)
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_SENHA");

                entity.Property(e => e.GihSmaNum)
                    .HasColumnName("GIH_SMA_NUM");

                entity.Property(e => e.GihSmaSerie)
                    .HasColumnName("GIH_SMA_SERIE");

                entity.Property(e => e.GihSmkCod)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_SMK_COD");

                entity.Property(e => e.GihSmkCodCobra)
                    .HasMaxLength(8)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_SMK_COD_COBRA");

                entity.Property(e => e.GihSmkIndMed)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("gih_smk_ind_med");

                entity.Property(e => e.GihSmkTipo)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_SMK_TIPO");

                entity.Property(e => e.GihSmkTipoCobra)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_SMK_TIPO_COBRA");

                entity.Property(e => e.GihSmmNum)
                    .HasColumnName("GIH_SMM_NUM");

                entity.Property(e => e.GihStrCodExec)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_STR_COD_EXEC");

                // Two characters, variable-length, not fixed. Unlike the padded code columns, a
                // one-character value reads back unchanged. The _2 column below follows the same
                // rules.
                entity.Property(e => e.GihSusMetContraceptivo)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .HasColumnName("gih_sus_met_contraceptivo");

                entity.Property(e => e.GihSusMetContraceptivo2)
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .HasColumnName("gih_sus_met_contraceptivo_2");

                // Three fixed characters, the same shape as GihCnvCod in the key, so padding
                // applies on read.
                entity.Property(e => e.GihTabCod)
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_TAB_COD");

                entity.Property(e => e.GihTempoDoenca)
                    .HasColumnName("GIH_TEMPO_DOENCA");

                entity.Property(e => e.GihTipoDoenca)
                    .HasMaxLength(1)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_TIPO_DOENCA");

                entity.Property(e => e.GihTissGuiaOperadora)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("GIH_TISS_GUIA_OPERADORA");

                entity.Property(e => e.GihTissGuiaPrincipal)
                    .HasMaxLength(30)
                    .IsUnicode(false)
                    .HasColumnName("GIH_TISS_GUIA_PRINCIPAL");

                entity.Property(e => e.GihTrpNum)
                    .HasColumnName("gih_trp_num");

                // Ten fixed characters. A shorter login reads back padded with spaces, so compare
                // trimmed values against user names. The launch login below has the same shape.
                entity.Property(e => e.GihUsrLoginAlter)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_USR_LOGIN_ALTER");

                entity.Property(e => e.GihUsrLoginLanc)
                    .HasMaxLength(10)
                    .IsUnicode(false)
                    .IsFixedLength()
                    .HasColumnName("GIH_USR_LOGIN_LANC");

                // The last money-style column, with the same numeric(14, 2) limits as the prices
                // above: at most 999999999999.99, and two decimal places kept.
                entity.Property(e => e.GihValorUnit)
                    .HasColumnType("numeric(14, 2)")
                    .HasColumnName("GIH_VALOR_UNIT");
            });
        }
    }
}
