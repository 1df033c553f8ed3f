/*
 * Maps the Cnv entity onto the CNV table for Entity Framework Core. It sets the primary key, table
 * and column names, store types, lengths, database defaults and five foreign-key relationships.
 * Both ConfigureCnv overloads hand off to Configure, and the one without a string argument
 * supplies "image" as tipoBinario. Configure registers one Entity<Cnv> lambda that holds every
 * mapping. The only state involved is the ModelBuilder passed in, since the class keeps none. The
 * calls take effect only while EF Core is building the model, because that is when it reads fluent
 * configuration.
 */
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;

/// <summary>
/// Static class holding only extension methods, so it has no fields and nothing carries over
/// between calls. Running the configuration twice on one ModelBuilder reapplies the same settings
/// to the same entity type, because Entity&lt;Cnv&gt; finds the existing type and later fluent
/// settings replace earlier ones.
/// </summary>
public static class CnvModelBuilderExtensions
{
    /// <summary>
    /// A call such as modelBuilder.ConfigureCnv() becomes Configure(modelBuilder, "image"), so
    /// callers who pass no string get that value.
    /// </summary>
    public static void ConfigureCnv(this ModelBuilder modelBuilder) => Configure(modelBuilder, "image");
    /// <summary>
    /// Passes the caller's string to Configure unchanged, with no null or empty check here, so
    /// ConfigureCnv(mb, "x") has the same effect as mb.Configure("x").
    /// </summary>
    public static void ConfigureCnv(this ModelBuilder modelBuilder, string tipoBinario) => Configure(modelBuilder, tipoBinario);

    /// <summary>
    /// Configure is public and declared with this, so it can also be called directly as an
    /// extension on ModelBuilder, and both ConfigureCnv overloads end here. It returns nothing and
    /// changes only the model held by modelBuilder.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Entity<Cnv> finds or adds the Cnv entity type and runs the lambda at once with its
        // EntityTypeBuilder, so every mapping below is applied before this call returns.
        modelBuilder.Entity<Cnv>(entity =>
        {

            // The single-column key is a string, and EF Core does not generate values for string
            // keys by convention, so each new Cnv needs CnvCod set before it is added. Adding a
            // second instance with the same code to one context makes change tracking throw.
            // HasName only names the constraint, as pk_cnv, in DDL produced from the model.
            entity.HasKey(e => e.CnvCod)
                .HasName("pk_cnv");

            // The table name is used exactly as written, and because no schema argument is given,
            // the model's default schema applies.
            entity.ToTable("CNV");

            // IsFixedLength together with IsUnicode(false) and a max length of 3 makes the column
            // char(3), so a shorter code is padded with spaces. For example, "A1" saved here reads
            // back as "A1 " with length 3. C# string comparison counts that trailing space, so
            // in-memory matching of codes must pad or trim consistently. CnvDuplicCnvCod is mapped
            // the same way, which keeps the self-referencing foreign key type-compatible with this
            // key.
            entity.Property(e => e.CnvCod)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("CNV_COD");

            // Without IsFixedLength the column is variable length, varchar(10), and shorter values
            // keep their own length. EF Core does not check HasMaxLength before saving, so an
            // 11-character value fails only when the database rejects the insert or update.
            entity.Property(e => e.CnvAbramgeCodConv)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CNV_ABRAMGE_COD_CONV");

            entity.Property(e => e.CnvAbramgeCodOrigem)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CNV_ABRAMGE_COD_ORIGEM");

            // HasColumnType replaces the store type EF Core would infer from the CLR type, so this
            // column has no configured length. The same holds for every text column in this
            // mapping.
            entity.Property(e => e.CnvAltaObito)
                .HasColumnType("text")
                .HasColumnName("CNV_ALTA_OBITO");

            entity.Property(e => e.CnvAutor)
                .HasColumnType("text")
                .HasColumnName("CNV_AUTOR");

            // The order of the fluent calls differs from CnvCod's but does not matter.
            // IsFixedLength, IsUnicode and HasMaxLength each set one independent facet, and the
            // result here is again char(3).
            entity.Property(e => e.CnvBase)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(3)
                .HasColumnName("CNV_BASE");

            // Column names are sent to the database verbatim, so the lowercase names here and
            // elsewhere must stay as written wherever the database compares names
            // case-sensitively.
            entity.Property(e => e.CnvBcsCarriersId)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("cnv_bcs_carriers_id");

            // HasDefaultValue puts a DEFAULT of "N" on the column in generated DDL and marks the
            // property as set by the store on insert. When a new Cnv is saved with
            // CnvBcsIndObrigMat still null, EF Core leaves the column out of the INSERT, the
            // database fills in "N", and EF reads "N" back into the entity. Because null is the
            // trigger, an insert through EF cannot store null here, while an explicit "S" is sent
            // as given.
            entity.Property(e => e.CnvBcsIndObrigMat)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("cnv_bcs_ind_obrig_mat");

            entity.Property(e => e.CnvBcsIndObrigPlan)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("cnv_bcs_ind_obrig_plan");

            // The column is varchar(255), so a 256-character message is accepted by the property
            // setter and fails only when SaveChanges reaches the database.
            entity.Property(e => e.CnvBloqPrtLaudoMsg)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("CNV_BLOQ_PRT_LAUDO_MSG");

            // The column is char(25) and pads like CnvCod, so a 10-character name reads back with
            // 15 trailing spaces, and display or comparison code has to trim it.
            entity.Property(e => e.CnvCabNome)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(25)
                .HasColumnName("CNV_CAB_NOME");

            // A char(1) column holds exactly one character. An empty string comes back as a single
            // space, and a two-character string is rejected by the database on save. Many of the
            // one-character columns below follow the same rule.
            entity.Property(e => e.CnvCaixaFatura)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_CAIXA_FATURA");

            entity.Property(e => e.CnvCamposObrig)
                .HasColumnType("text")
                .HasColumnName("CNV_CAMPOS_OBRIG");

            // The CnvCamposObrig* columns do not share one length; they are 255, 20, 15, 20, 255
            // and 20 in turn. A value copied from one of them into another can therefore exceed
            // the target column and fail on save.
            entity.Property(e => e.CnvCamposObrigInt)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("CNV_CAMPOS_OBRIG_INT");

            entity.Property(e => e.CnvCamposObrigIntFat)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CNV_CAMPOS_OBRIG_INT_FAT");

            entity.Property(e => e.CnvCamposObrigOs)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CNV_CAMPOS_OBRIG_OS");

            entity.Property(e => e.CnvCamposObrigOsFat)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CNV_CAMPOS_OBRIG_OS_FAT");

            entity.Property(e => e.CnvCamposObrigTam)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("CNV_CAMPOS_OBRIG_TAM");

            entity.Property(e => e.CnvCamposObrigTamFat)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CNV_CAMPOS_OBRIG_TAM_FAT");

            entity.Property(e => e.CnvCcrBanco)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(5)
                .HasColumnName("CNV_CCR_BANCO");

            // numeric(6, 0) stores whole numbers of up to six digits, from -999999 to 999999. A
            // value of 1000000 overflows on save, and no fractional part is kept because the scale
            // is 0.
            entity.Property(e => e.CnvCctCodDef)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CNV_CCT_COD_DEF");

            entity.Property(e => e.CnvCctCodTrans)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CNV_CCT_COD_TRANS");

            entity.Property(e => e.CnvCdeCod)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CNV_CDE_COD");

            // The column is char(14), so a 12-character value reads back with two trailing spaces,
            // the same padding rule as the other fixed-length columns.
            entity.Property(e => e.CnvCentralizadorBradesco)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(14)
                .HasColumnName("CNV_CENTRALIZADOR_BRADESCO");

            entity.Property(e => e.CnvCep)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(9)
                .HasColumnName("CNV_CEP");

            entity.Property(e => e.CnvCgc)
                .HasMaxLength(16)
                .IsUnicode(false)
                .HasColumnName("CNV_CGC");

            entity.Property(e => e.CnvCodExterno)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("CNV_COD_EXTERNO");

            entity.Property(e => e.CnvCodFilme)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CNV_COD_FILME");

            entity.Property(e => e.CnvCodIdxnet)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CNV_COD_IDXNET");

            entity.Property(e => e.CnvCodMat)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CNV_COD_MAT");

            entity.Property(e => e.CnvCodMed)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CNV_COD_MED");

            entity.Property(e => e.CnvCodPolimed)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(10)
                .HasColumnName("CNV_COD_POLIMED");

            entity.Property(e => e.CnvCodPrestador)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CNV_COD_PRESTADOR");

            entity.Property(e => e.CnvComp)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("CNV_COMP");
                
            entity.Property(e => e.CnvCont)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("CNV_CONT");

            entity.Property(e => e.CnvContrato)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(16)
                .HasColumnName("CNV_CONTRATO");

            entity.Property(e => e.CnvCoparticEscopo)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(5)
                .HasColumnName("CNV_COPARTIC_ESCOPO");

            // This column is mapped like CnvCod as char(3), but only as a plain column. No
            // relationship in this configuration uses it, so the model holds no navigation or
            // foreign-key constraint for it.
            entity.Property(e => e.CnvCotNeCnvCod)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(3)
                .HasColumnName("cnv_cot_ne_cnv_cod");

            entity.Property(e => e.CnvCpfSolicUnimed)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_CPF_SOLIC_UNIMED");

            // Only a column name is given, so the store type and whether the column accepts null
            // come from the CLR type of CnvCtleQtdDig by EF Core convention. The other name-only
            // columns below work the same way.
            entity.Property(e => e.CnvCtleQtdDig)
                .HasColumnName("cnv_ctle_qtd_dig");

            // numeric(10, 4) keeps 10 digits, 4 of them after the decimal point, so values run up
            // to 999999.9999. For example, 123456.7891 fits, 1234567 overflows, and 0.12345 is
            // kept to four places.
            entity.Property(e => e.CnvCustoFinanceiro)
                .HasColumnType("numeric(10, 4)")
                .HasColumnName("CNV_CUSTO_FINANCEIRO");

            entity.Property(e => e.CnvCustoPrazoReceb)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CNV_CUSTO_PRAZO_RECEB");

            entity.Property(e => e.CnvCustoTribDiretos)
                .HasColumnType("numeric(10, 4)")
                .HasColumnName("CNV_CUSTO_TRIB_DIRETOS");

            entity.Property(e => e.CnvDescEstendidaBcs)
                .HasMaxLength(1000)
                .IsUnicode(false)
                .HasColumnName("cnv_desc_estendida_bcs");

            entity.Property(e => e.CnvDiasPrazoMaxEnvio)
                .HasColumnName("CNV_DIAS_PRAZO_MAX_ENVIO");

            entity.Property(e => e.CnvDigitosCodMat)
                .HasColumnName("cnv_digitos_cod_mat");

            // HasColumnType("datetime") pins the store type instead of leaving it to the
            // provider's default for the CLR date type. Every date column in this mapping uses the
            // same pinned type.
            entity.Property(e => e.CnvDtContrato)
                .HasColumnType("datetime")
                .HasColumnName("CNV_DT_CONTRATO");

            entity.Property(e => e.CnvDtUltAjuste)
                .HasColumnType("datetime")
                .HasColumnName("CNV_DT_ULT_AJUSTE");

            entity.Property(e => e.CnvDthrAlter)
                .HasColumnType("datetime")
                .HasColumnName("cnv_dthr_alter");

            entity.Property(e => e.CnvDthrEnvioBoaconsulta)
                .HasColumnType("datetime")
                .HasColumnName("cnv_dthr_envio_boaconsulta");

            // This char(3) column is the foreign key of the self-referencing relationship
            // configured at the end of the lambda. Its type and length match CnvCod, so a value
            // here names another Cnv's code, padded the same way.
            entity.Property(e => e.CnvDuplicCnvCod)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(3)
                .HasColumnName("CNV_DUPLIC_CNV_COD");

            entity.Property(e => e.CnvEletivos)
                .HasColumnType("text")
                .HasColumnName("CNV_ELETIVOS");

            entity.Property(e => e.CnvEmergencia)
                .HasColumnType("text")
                .HasColumnName("CNV_EMERGENCIA");

            entity.Property(e => e.CnvEmpCod)
                .HasColumnName("CNV_EMP_COD");

            entity.Property(e => e.CnvEnd)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("CNV_END");

            entity.Property(e => e.CnvEndRef)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("CNV_END_REF");

            entity.Property(e => e.CnvExamLab)
                .HasColumnType("text")
                .HasColumnName("CNV_EXAM_LAB");

            entity.Property(e => e.CnvExibeEquipeSadtV3)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_EXIBE_EQUIPE_SADT_V3");

            entity.Property(e => e.CnvExpFormatoMatric)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("CNV_EXP_FORMATO_MATRIC");

            entity.Property(e => e.CnvExportSimo)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_EXPORT_SIMO");

            entity.Property(e => e.CnvExtenAssist)
                .HasColumnType("text")
                .HasColumnName("CNV_EXTEN_ASSIST");

            // numeric(4, 0) holds whole numbers of up to four digits, so 9999 is the largest value
            // and 10000 overflows.
            entity.Property(e => e.CnvFatPorNfs)
                .HasColumnType("numeric(4, 0)")
                .HasColumnName("CNV_FAT_POR_NFS");

            // numeric(8, 4) leaves four digits before the point, so 9999.9999 is the largest value
            // and 10000 overflows.
            entity.Property(e => e.CnvFatorInst)
                .HasColumnType("numeric(8, 4)")
                .HasColumnName("CNV_FATOR_INST");

            entity.Property(e => e.CnvFatur)
                .HasColumnType("text")
                .HasColumnName("CNV_FATUR");

            entity.Property(e => e.CnvFax)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(14)
                .HasColumnName("CNV_FAX");
                
            entity.Property(e => e.CnvFone)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(14)
                .HasColumnName("CNV_FONE");

            entity.Property(e => e.CnvFontRemunCiha)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(2)
                .HasColumnName("cnv_font_remun_ciha");

            entity.Property(e => e.CnvGccCod)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(3)
                .HasColumnName("CNV_GCC_COD");

            entity.Property(e => e.CnvGenerico)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_GENERICO");

            // These counter columns take their store type from the property type by convention.
            // They differ from CnvGuiaContFim and CnvGuiaContIni just below, which are pinned to
            // numeric(20, 0).
            entity.Property(e => e.CnvGuiaConsContAlerta)
                .HasColumnName("CNV_GUIA_CONS_CONT_ALERTA");

            entity.Property(e => e.CnvGuiaConsContFim)
                .HasColumnName("CNV_GUIA_CONS_CONT_FIM");

            entity.Property(e => e.CnvGuiaConsContIni)
                .HasColumnName("CNV_GUIA_CONS_CONT_INI");

            entity.Property(e => e.CnvGuiaContAlerta)
                .HasColumnName("CNV_GUIA_CONT_ALERTA");

            // numeric(20, 0) holds whole numbers of up to 20 digits, one digit more than long's
            // maximum of 9,223,372,036,854,775,807. A stored value above that range therefore fits
            // only a CLR type as wide as decimal.
            entity.Property(e => e.CnvGuiaContFim)
                .HasColumnType("numeric(20, 0)")
                .HasColumnName("CNV_GUIA_CONT_FIM");

            entity.Property(e => e.CnvGuiaContFormato)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("CNV_GUIA_CONT_FORMATO");

            entity.Property(e => e.CnvGuiaContFormatoCons)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("CNV_GUIA_CONT_FORMATO_CONS");

            entity.Property(e => e.CnvGuiaContIni)
                .HasColumnType("numeric(20, 0)")
                .HasColumnName("CNV_GUIA_CONT_INI");

            // numeric(2, 0) allows whole numbers from -99 to 99, with no fractional part.
            entity.Property(e => e.CnvGuiaQtDigitos)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_GUIA_QT_DIGITOS");

            entity.Property(e => e.CnvGuiaTpValid)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(5)
                .HasColumnName("CNV_GUIA_TP_VALID");

            // The CnvHini* and CnvHfim* columns come in matching pairs, each numeric(2, 0). Each
            // one holds a whole number of at most two digits, so 100 would overflow on save.
            entity.Property(e => e.CnvHfimUrgDom)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HFIM_URG_DOM");

            entity.Property(e => e.CnvHfimUrgDutil)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HFIM_URG_DUTIL");

            entity.Property(e => e.CnvHfimUrgDutilTx)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HFIM_URG_DUTIL_TX");

            entity.Property(e => e.CnvHfimUrgSab)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HFIM_URG_SAB");

            entity.Property(e => e.CnvHfimUrgSabTx)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HFIM_URG_SAB_TX");

            entity.Property(e => e.CnvHiniUrgDom)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HINI_URG_DOM");

            entity.Property(e => e.CnvHiniUrgDutil)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HINI_URG_DUTIL");

            entity.Property(e => e.CnvHiniUrgDutilTx)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HINI_URG_DUTIL_TX");

            entity.Property(e => e.CnvHiniUrgSab)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HINI_URG_SAB");

            entity.Property(e => e.CnvHiniUrgSabTx)
                .HasColumnType("numeric(2, 0)")
                .HasColumnName("CNV_HINI_URG_SAB_TX");

            // This numeric(8, 0) column is the foreign key for the relationship to the principal
            // that holds the Cnvs collection, configured below. It stores whole numbers up to
            // 99999999, and a non-null value must match a key that exists in that principal's
            // table.
            entity.Property(e => e.CnvImgCodLogo)
                .HasColumnType("numeric(8, 0)")
                .HasColumnName("CNV_IMG_COD_LOGO");

            entity.Property(e => e.CnvIndAbramge)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(2)
                .HasColumnName("CNV_IND_ABRAMGE");

            entity.Property(e => e.CnvIndApiAgenda)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("cnv_ind_api_agenda");

            entity.Property(e => e.CnvStrCodPed)
                .HasMaxLength(3)
                .IsUnicode(false)
                .IsFixedLength()
                .HasColumnName("cnv_str_cod_ped");

            entity.Property(e => e.CnvIndBiometria)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_BIOMETRIA");

            entity.Property(e => e.CnvIndBloqConsRev)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_IND_BLOQ_CONS_REV");

            entity.Property(e => e.CnvIndBloqPrtLaudo)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_BLOQ_PRT_LAUDO");

            entity.Property(e => e.CnvIndBoaconsulta)
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("cnv_ind_boaconsulta");

            entity.Property(e => e.CnvIndBoaconsultaWl)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_IND_BOACONSULTA_WL");

            entity.Property(e => e.CnvIndCadWeblaudos)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("cnv_ind_cad_weblaudos");

            entity.Property(e => e.CnvIndCartaoMagnetico)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_IND_CARTAO_MAGNETICO");

            entity.Property(e => e.CnvIndCbhpm)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_CBHPM");

            entity.Property(e => e.CnvIndClickvitaAgd)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("cnv_ind_clickvita_agd");

            entity.Property(e => e.CnvIndConsFilme)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_CONS_FILME");

            entity.Property(e => e.CnvIndCopartic)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_COPARTIC");

            entity.Property(e => e.CnvIndCrgAuxMaior)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_CRG_AUX_MAIOR");

            entity.Property(e => e.CnvIndDiariaLancDia)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_DIARIA_LANC_DIA");

            entity.Property(e => e.CnvIndDtUltmens)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("cnv_ind_dt_ultmens");

            // This default is "S" rather than "N". A new Cnv saved with CnvIndEmiteAso left null
            // gets "S" from the database, and EF copies that value back into the entity after
            // SaveChanges.
            entity.Property(e => e.CnvIndEmiteAso)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("CNV_IND_EMITE_ASO");

            entity.Property(e => e.CnvIndExportaCih)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("CNV_IND_EXPORTA_CIH");

            entity.Property(e => e.CnvIndFechaParcial)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("cnv_ind_fecha_parcial");

            entity.Property(e => e.CnvIndFilmeArred)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_FILME_ARRED");

            entity.Property(e => e.CnvIndGuiaContador)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_GUIA_CONTADOR");

            entity.Property(e => e.CnvIndGuiaItem)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_GUIA_ITEM");

            entity.Property(e => e.CnvIndGuiaItemQt)
                .HasColumnName("CNV_IND_GUIA_ITEM_QT");

            entity.Property(e => e.CnvIndGuiaQtDia)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_GUIA_QT_DIA");

            entity.Property(e => e.CnvIndHonUnico)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_IND_HON_UNICO");

            entity.Property(e => e.CnvIndIpsemg)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_IPSEMG");

            entity.Property(e => e.CnvIndLacPadraoExcede)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_LAC_PADRAO_EXCEDE");

            entity.Property(e => e.CnvIndLaudoSigiloso)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_LAUDO_SIGILOSO");

            entity.Property(e => e.CnvIndMedGenerico)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_MED_GENERICO");

            entity.Property(e => e.CnvIndMedlink)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_IND_MEDLINK");

            entity.Property(e => e.CnvIndNumContaGuia)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_NUM_CONTA_GUIA");

            entity.Property(e => e.CnvIndOsmCnpjCrm)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_OSM_CNPJ_CRM");

            entity.Property(e => e.CnvIndPrecoArred)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_PRECO_ARRED");

            entity.Property(e => e.CnvIndProcSerie)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_PROC_SERIE");

            entity.Property(e => e.CnvIndProfContratSolic)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_IND_PROF_CONTRAT_SOLIC");

            entity.Property(e => e.CnvIndQuebraGih)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_QUEBRA_GIH");

            entity.Property(e => e.CnvIndTamConsSolic)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_TAM_CONS_SOLIC");

            entity.Property(e => e.CnvIndTiss)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_IND_TISS");

            entity.Property(e => e.CnvIndTissConsolidCirurg)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("CNV_IND_TISS_CONSOLID_CIRURG");

            entity.Property(e => e.CnvIndTissConsolidExame)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("CNV_IND_TISS_CONSOLID_EXAME");

            entity.Property(e => e.CnvIndTpReduc)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(3)
                .HasColumnName("CNV_IND_TP_REDUC");

            entity.Property(e => e.CnvIndVerao)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("cnv_ind_verao");

            entity.Property(e => e.CnvIniDiaria)
                .HasColumnName("CNV_INI_DIARIA");

            entity.Property(e => e.CnvInscEst)
                .HasMaxLength(12)
                .IsUnicode(false)
                .HasColumnName("CNV_INSC_EST");

            entity.Property(e => e.CnvInscMun)
                .HasMaxLength(12)
                .IsUnicode(false)
                .HasColumnName("CNV_INSC_MUN");

            entity.Property(e => e.CnvInst)
                .HasColumnType("text")
                .HasColumnName("CNV_INST");

            entity.Property(e => e.CnvItensOs)
                .HasColumnName("CNV_ITENS_OS");

            entity.Property(e => e.CnvLaudoEmail)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("CNV_LAUDO_EMAIL");

            entity.Property(e => e.CnvLimiteChAmb)
                .HasColumnName("CNV_LIMITE_CH_AMB");

            // numeric(14, 2) allows twelve digits before the point and two after, so the largest
            // value is 999999999999.99, and 12.345 is kept to two decimal places.
            entity.Property(e => e.CnvLimiteVlrAmb)
                .HasColumnType("numeric(14, 2)")
                .HasColumnName("CNV_LIMITE_VLR_AMB");

            entity.Property(e => e.CnvMatrQtdDigDesc)
                .HasColumnName("cnv_matr_qtd_dig_desc");

            entity.Property(e => e.CnvMatricIni)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("CNV_MATRIC_INI");

            entity.Property(e => e.CnvMfimUrgSab)
                .HasColumnName("CNV_MFIM_URG_SAB");

            entity.Property(e => e.CnvNome)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CNV_NOME");

            entity.Property(e => e.CnvObs)
                .HasColumnType("text")
                .HasColumnName("CNV_OBS");

            entity.Property(e => e.CnvOrizonCodPrestador)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CNV_ORIZON_COD_PRESTADOR");

            entity.Property(e => e.CnvOrizonIndPreSenha)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_ORIZON_IND_PRE_SENHA");

            entity.Property(e => e.CnvOrizonLogin)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CNV_ORIZON_LOGIN");

            entity.Property(e => e.CnvOrizonSenha)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CNV_ORIZON_SENHA");

            entity.Property(e => e.CnvOrizonTerminal)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CNV_ORIZON_TERMINAL");

            entity.Property(e => e.CnvOssFatura)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CNV_OSS_FATURA");

            entity.Property(e => e.CnvPacoteCtfCateg)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(2)
                .HasColumnName("CNV_PACOTE_CTF_CATEG");

            // numeric(10, 2) allows values up to 99999999.99, the same store type as CnvVlCopartic
            // near the end.
            entity.Property(e => e.CnvPercCopartic)
                .HasColumnType("numeric(10, 2)")
                .HasColumnName("CNV_PERC_COPARTIC");

            entity.Property(e => e.CnvPrazoRecebAmostra)
                .HasColumnName("CNV_PRAZO_RECEB_AMOSTRA");

            entity.Property(e => e.CnvPrazoRecursoGlosa)
                .HasColumnName("CNV_PRAZO_RECURSO_GLOSA");

            entity.Property(e => e.CnvPrazoRev)
                .HasColumnName("CNV_PRAZO_REV");

            entity.Property(e => e.CnvPrazoVctoFat)
                .HasColumnType("numeric(6, 0)")
                .HasColumnName("CNV_PRAZO_VCTO_FAT");

            entity.Property(e => e.CnvPrazoVctoFatTipo)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_PRAZO_VCTO_FAT_TIPO");

            entity.Property(e => e.CnvPror)
                .HasColumnType("text")
                .HasColumnName("CNV_PROR");

            // This is a foreign-key column, typed by convention, for the relationship configured
            // with CnvPsvFatDefaultNavigation below. Its CLR type has to be compatible with the
            // principal key it refers to, or EF Core cannot build the relationship.
            entity.Property(e => e.CnvPsvFatDefault)
                .HasColumnName("CNV_PSV_FAT_DEFAULT");

            entity.Property(e => e.CnvRamal)
                .HasColumnName("CNV_RAMAL");

            entity.Property(e => e.CnvRegAns)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CNV_REG_ANS");

            entity.Property(e => e.CnvRegConv)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(8)
                .HasColumnName("CNV_REG_CONV");

            entity.Property(e => e.CnvRsoc)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CNV_RSOC");

            entity.Property(e => e.CnvSaudedCod)
                .HasMaxLength(15)
                .IsUnicode(false)
                .HasColumnName("CNV_SAUDED_COD");

            entity.Property(e => e.CnvSenhaMascara)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("CNV_SENHA_MASCARA");

            entity.Property(e => e.CnvSenhaQtDigitos)
                .HasColumnName("CNV_SENHA_QT_DIGITOS");

            entity.Property(e => e.CnvSiglaOperadora)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("CNV_SIGLA_OPERADORA");

            // The column is char(10), so a four-character code reads back padded with six trailing
            // spaces.
            entity.Property(e => e.CnvSoAtvCod)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(10)
                .HasColumnName("CNV_SO_ATV_COD");

            entity.Property(e => e.CnvSoBrpdh)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CNV_SO_BRPDH");

            entity.Property(e => e.CnvSoDtValidFim)
                .HasColumnType("datetime")
                .HasColumnName("CNV_SO_DT_VALID_FIM");

            entity.Property(e => e.CnvSoDtValidIni)
                .HasColumnType("datetime")
                .HasColumnName("CNV_SO_DT_VALID_INI");

            entity.Property(e => e.CnvSoGrauRisco)
                .HasColumnName("CNV_SO_GRAU_RISCO");

            entity.Property(e => e.CnvSoPcmso)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_SO_PCMSO");

            entity.Property(e => e.CnvSoPpra)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_SO_PPRA");

            // CnvSoPsvCoord and CnvSoPsvCoord2 are two separate foreign keys. Each has its own
            // relationship and constraint name below, so setting one leaves the other unchanged.
            entity.Property(e => e.CnvSoPsvCoord)
                .HasColumnName("CNV_SO_PSV_COORD");

            entity.Property(e => e.CnvSoPsvCoord2)
                .HasColumnName("CNV_SO_PSV_COORD2");

            entity.Property(e => e.CnvSoRespLegalNit)
                .HasMaxLength(30)
                .IsUnicode(false)
                .HasColumnName("CNV_SO_RESP_LEGAL_NIT");

            entity.Property(e => e.CnvSoRespLegalNome)
                .HasMaxLength(40)
                .IsUnicode(false)
                .HasColumnName("CNV_SO_RESP_LEGAL_NOME");

            entity.Property(e => e.CnvSoTipoContrato)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("CNV_SO_TIPO_CONTRATO");

            entity.Property(e => e.CnvSoTxSituacao)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("CNV_SO_TX_SITUACAO");

            entity.Property(e => e.CnvSoViasAso)
                .HasColumnName("CNV_SO_VIAS_ASO");

            entity.Property(e => e.CnvStat)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_STAT");

            entity.Property(e => e.CnvTab)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(3)
                .HasColumnName("CNV_TAB");

            entity.Property(e => e.CnvTabm)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(3)
                .HasColumnName("CNV_TABM");

            entity.Property(e => e.CnvTamExcedeCobraMin)
                .HasColumnName("CNV_TAM_EXCEDE_COBRA_MIN");

            entity.Property(e => e.CnvTamExcedeHoraIndiv)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TAM_EXCEDE_HORA_INDIV");

            entity.Property(e => e.CnvTamExcedeIniH)
                .HasColumnName("CNV_TAM_EXCEDE_INI_H");

            // numeric(20, 10) keeps ten digits on each side of the point. So 1234567890.0123456789
            // fits exactly, while 12345678901 overflows.
            entity.Property(e => e.CnvTamLimiteValor)
                .HasColumnType("numeric(20, 10)")
                .HasColumnName("CNV_TAM_LIMITE_VALOR");

            entity.Property(e => e.CnvTamToleraExcedeMin)
                .HasColumnName("CNV_TAM_TOLERA_EXCEDE_MIN");

            entity.Property(e => e.CnvTipo)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(2)
                .HasColumnName("CNV_TIPO");

            entity.Property(e => e.CnvTipoCid)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TIPO_CID");

            // This column is varchar(2), unlike CnvTipo, CnvTipoDv and CnvTipoFat, which are
            // char(2). A one-character value keeps length 1 here but comes back padded to 2 in
            // those columns.
            entity.Property(e => e.CnvTipoCnes)
                .HasMaxLength(2)
                .IsUnicode(false)
                .HasColumnName("cnv_tipo_cnes");

            entity.Property(e => e.CnvTipoDv)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(2)
                .HasColumnName("CNV_TIPO_DV");

            entity.Property(e => e.CnvTipoEntregaExame)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TIPO_ENTREGA_EXAME");

            entity.Property(e => e.CnvTipoFat)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(2)
                .HasColumnName("CNV_TIPO_FAT");

            entity.Property(e => e.CnvTipoPrazoRev)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(3)
                .HasColumnName("CNV_TIPO_PRAZO_REV");

            entity.Property(e => e.CnvTipoUrg)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TIPO_URG");

            entity.Property(e => e.CnvTissCategHi)
                .HasMaxLength(10)
                .IsUnicode(false)
                .HasColumnName("CNV_TISS_CATEG_HI");

            entity.Property(e => e.CnvTissCboVersao)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_CBO_VERSAO");

            entity.Property(e => e.CnvTissCopias)
                .HasColumnName("CNV_TISS_COPIAS");

            entity.Property(e => e.CnvTissDescCirAux)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_DESC_CIR_AUX");

            entity.Property(e => e.CnvTissGuiaCons)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_GUIA_CONS");

            entity.Property(e => e.CnvTissGuiaPrtVlr)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("CNV_TISS_GUIA_PRT_VLR");

            entity.Property(e => e.CnvTissIndAgrupaHonCir)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_AGRUPA_HON_CIR");

            entity.Property(e => e.CnvTissIndConsMatMed)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_IND_CONS_MAT_MED");

            entity.Property(e => e.CnvTissIndCoperOutDesp)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("CNV_TISS_IND_COPER_OUT_DESP");

            entity.Property(e => e.CnvTissIndCoperSeparado)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_COPER_SEPARADO");

            entity.Property(e => e.CnvTissIndDataAss)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_DATA_ASS");

            entity.Property(e => e.CnvTissIndFatCirurgiao)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_FAT_CIRURGIAO");

            entity.Property(e => e.CnvTissIndFatMedVlrZero)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("CNV_TISS_IND_FAT_MED_VLR_ZERO");

            entity.Property(e => e.CnvTissIndFontPagTipo)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_IND_FONT_PAG_TIPO");

            entity.Property(e => e.CnvTissIndGuiaPorSenha)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_GUIA_POR_SENHA");

            entity.Property(e => e.CnvTissIndHiSemPacote)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_IND_HI_SEM_PACOTE");

            entity.Property(e => e.CnvTissIndHonGuiaHi)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_HON_GUIA_HI");

            entity.Property(e => e.CnvTissIndNamespace)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_NAMESPACE");

            entity.Property(e => e.CnvTissIndOdTotalZero)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_OD_TOTAL_ZERO");

            entity.Property(e => e.CnvTissIndOdonto)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_ODONTO");

            entity.Property(e => e.CnvTissIndPrintHiEmp)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_PRINT_HI_EMP");

            entity.Property(e => e.CnvTissIndQuebraData)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_IND_QUEBRA_DATA");

            entity.Property(e => e.CnvTissIndQuebraGrauPart)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_IND_QUEBRA_GRAU_PART");

            entity.Property(e => e.CnvTissIndQuebraGrauPartic)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_IND_QUEBRA_GRAU_PARTIC");

            entity.Property(e => e.CnvTissIndQuebraSolic)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("S")
                .HasColumnName("CNV_TISS_IND_QUEBRA_SOLIC");

            entity.Property(e => e.CnvTissIndSuprimeFatMed)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_SUPRIME_FAT_MED");

            entity.Property(e => e.CnvTissIndTaxaSolicitavel)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasDefaultValue("N")
                .HasColumnName("CNV_TISS_IND_TAXA_SOLICITAVEL");

            entity.Property(e => e.CnvTissIndWsSolic)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_IND_WS_SOLIC");

            entity.Property(e => e.CnvTissNoProfExec)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_NO_PROF_EXEC");

            entity.Property(e => e.CnvTissObsPadrao)
                .HasMaxLength(255)
                .IsUnicode(false)
                .HasColumnName("CNV_TISS_OBS_PADRAO");

            entity.Property(e => e.CnvTissTamConsQbMed)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("cnv_tiss_tam_cons_qb_med");

            // The column is char(10), so a shorter value reads back padded with spaces to ten
            // characters.
            entity.Property(e => e.CnvTissTamGuia)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(10)
                .HasColumnName("CNV_TISS_TAM_GUIA");

            entity.Property(e => e.CnvTissTotalOd)
                .IsFixedLength()
                .IsUnicode(false)
                .HasMaxLength(1)
                .HasColumnName("CNV_TISS_TOTAL_OD");

            entity.Property(e => e.CnvTransNprog)
                .HasColumnType("text")
                .HasColumnName("CNV_TRANS_NPROG");

            entity.Property(e => e.CnvTransProg)
                .HasColumnType("text")
                .HasColumnName("CNV_TRANS_PROG");

            entity.Property(e => e.CnvUtc)
                .HasMaxLength(20)
                .IsUnicode(false)
                .HasColumnName("cnv_utc");

            // numeric(5, 0) holds whole numbers up to 99999, with no fractional part.
            entity.Property(e => e.CnvValidSolicDias)
                .HasColumnType("numeric(5, 0)")
                .HasColumnName("CNV_VALID_SOLIC_DIAS");

            entity.Property(e => e.CnvVlCopartic)
                .HasColumnType("numeric(10, 2)")
                .HasColumnName("CNV_VL_COPARTIC");

            // In this self-reference, CnvDuplicCnvCod on one Cnv points at another Cnv's CnvCod.
            // The referenced Cnv lists every Cnv pointing at it in
            // InverseCnvDuplicCnvCodNavigation. No principal key is named, so the foreign key
            // targets the primary key. No OnDelete is given, so EF Core uses ClientSetNull when
            // the foreign key is nullable and Cascade when it is required, following the
            // property's CLR nullability.
            entity.HasOne(d => d.CnvDuplicCnvCodNavigation)
                .WithMany(p => p.InverseCnvDuplicCnvCodNavigation)
                .HasForeignKey(d => d.CnvDuplicCnvCod)
                .HasConstraintName("cnv_duplic_fk");

            // This relationship links the logo column to its principal, whose Cnvs collection
            // holds every Cnv pointing at it. HasConstraintName only sets the constraint name in
            // generated DDL, and the relationship behaves the same without it.
            entity.HasOne(d => d.CnvImgCodLogoNavigation)
                .WithMany(p => p.Cnvs)
                .HasForeignKey(d => d.CnvImgCodLogo)
                .HasConstraintName("cnv_img_fk");

            // This relationship and the next two each get an explicit navigation pair. Where more
            // than one relationship targets the same type, EF Core cannot pair navigations by
            // convention. The explicit HasOne/WithMany pairs keep each foreign key tied to its own
            // collection.
            entity.HasOne(d => d.CnvPsvFatDefaultNavigation)
                .WithMany(p => p.CnvCnvPsvFatDefaultNavigations)
                .HasForeignKey(d => d.CnvPsvFatDefault)
                .HasConstraintName("cnv_psv_default_fk");

            // Deleting a principal row also follows EF Core's default for this relationship:
            // ClientSetNull when CnvSoPsvCoord is nullable, Cascade when it is required.
            // CnvSoPsvCoord2 below follows the same rule independently.
            entity.HasOne(d => d.CnvSoPsvCoordNavigation)
                .WithMany(p => p.CnvCnvSoPsvCoordNavigations)
                .HasForeignKey(d => d.CnvSoPsvCoord)
                .HasConstraintName("cnv_psv_fk");

            entity.HasOne(d => d.CnvSoPsvCoord2Navigation)
                .WithMany(p => p.CnvCnvSoPsvCoord2Navigations)
                .HasForeignKey(d => d.CnvSoPsvCoord2)
                .HasConstraintName("cnv_psv_fk2");
        });
    }
}
