/*
 * Maps the Tbh entity onto the table tbh for Entity Framework Core. It declares a two-column
 * composite key, and for each listed property it sets the column name plus its store type, length,
 * fixed-length and Unicode settings. Both ConfigureTbh overloads forward to Configure, and the
 * parameterless one supplies the string "image" as tipoBinario, so all three entry points apply
 * the same single Entity<Tbh> block. Nothing here touches the database. The settings are read
 * later, when EF Core builds queries, command parameters and migrations, so these methods must run
 * while the model is still being built, before it is finalized for a context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.ModelBuilderExtensions;
/// <summary>
/// The class is static so its members can be extension methods on ModelBuilder. It holds no state,
/// so calling it more than once applies the same settings again. EF Core's builders keep the last
/// value set for each setting, so repeated calls are harmless.
/// </summary>
public static class TbhModelBuilderExtensions
{
    /// <summary>
    /// Parameterless entry point. It forwards "image" as tipoBinario, so it gives exactly the same
    /// result as calling ConfigureTbh(modelBuilder, "image").
    /// </summary>
    public static void ConfigureTbh(this ModelBuilder modelBuilder)
    {
        Configure(modelBuilder, "image");
    }

    /// <summary>
    /// Overload that lets the caller choose tipoBinario. It only forwards to Configure, so the two
    /// overloads stay identical as long as all mapping code lives in Configure.
    /// </summary>
    public static void ConfigureTbh(this ModelBuilder modelBuilder, string tipoBinario)
    {
        Configure(modelBuilder, tipoBinario);
    }

    /// <summary>
    /// Holds the whole mapping. It is also an extension method, so callers can use
    /// modelBuilder.Configure(...) directly. If modelBuilder is null, the Entity call below fails
    /// with a NullReferenceException before anything is configured.
    /// </summary>
    public static void Configure(this ModelBuilder modelBuilder, string tipoBinario)
    {
        // Entity<Tbh>(Action) adds Tbh to the model if it is not there yet, then runs the lambda
        // at once against its builder. Every setting below lands on that one entity type.
        modelBuilder.Entity<Tbh>(entity =>
        {
            // Composite primary key. The member order of the anonymous type sets the key order:
            // PacVersao first, PacReg second. DbSet.Find must receive the values in that order, as
            // in Find(versao, reg); swapping them searches the wrong columns. Two rows may share a
            // PacReg as long as their PacVersao values differ.
            entity.HasKey(e => new { e.PacVersao, e.PacReg })
                .HasName("tbh_pk");

            // The table name is set explicitly. Otherwise EF Core would derive it from the DbSet
            // property or the class name, which need not be tbh.
            entity.ToTable("tbh");

        // Key columns keep the exact casing given here: lowercase pac_versao next to uppercase
        // PAC_REG. Column names are sent as written, so on a case-sensitive collation they must
        // match exactly. No store type is set, so it follows the CLR type of the property by
        // convention.
        entity.Property(e => e.PacVersao).HasColumnName("pac_versao");

        entity.Property(e => e.PacReg).HasColumnName("PAC_REG");

        // Most string columns follow this pattern. IsFixedLength with HasMaxLength(n) and
        // IsUnicode(false) becomes char(n) on SQL Server, a fixed-width, non-Unicode column.
        // Shorter values are padded with trailing spaces: a two-character value in this
        // three-character column comes back with one space added. In-memory comparisons therefore
        // may need to trim.
        entity.Property(e => e.PacAborh)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_ABORH");

        // The store type is set to text instead of a length. On SQL Server, text is a legacy
        // large-object type that the = operator rejects, so a LINQ filter comparing PacAlerta for
        // equality would fail when executed there.
        entity.Property(e => e.PacAlerta)
        .HasColumnType("text")
        .HasColumnName("PAC_ALERTA");

        // Uses datetime rather than datetime2. On SQL Server this type only covers years 1753 to
        // 9999 and rounds times to steps of .000, .003 or .007 seconds. A default DateTime (year
        // 1) fails on save, and a time ending in .001 seconds is read back as .000.
        entity.Property(e => e.PacAlertaDthr)
        .HasColumnType("datetime")
        .HasColumnName("PAC_ALERTA_DTHR");

        // HasMaxLength only describes the column for store typing and migrations. EF Core does not
        // check string lengths before saving, so a login longer than 10 characters is caught only
        // by the database.
        entity.Property(e => e.PacAlertaUsrLogin)
        .IsFixedLength()
        .HasMaxLength(10)
        .IsUnicode(false)
        .HasColumnName("PAC_ALERTA_USR_LOGIN");

        // numeric(7, 4) keeps seven digits, four of them after the decimal point. The largest
        // magnitude is 999.9999, so 1000.5 overflows, and a fifth decimal place, as in 1.23456, is
        // not kept.
        entity.Property(e => e.PacAlt)
        .HasColumnType("numeric(7, 4)")
        .HasColumnName("PAC_ALT");

        // Without IsFixedLength this is varchar(5) on SQL Server. No padding is added, unlike the
        // char columns built with the fixed-length pattern.
        entity.Property(e => e.PacAltUnid)
        .HasMaxLength(5)
        .IsUnicode(false)
        .HasColumnName("PAC_ALT_UNID");

        // 255 is the widest explicit length in this mapping. Longer content uses either the text
        // store type or a string with no length set.
        entity.Property(e => e.PacBlankCpfJustific)
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("PAC_BLANK_CPF_JUSTIFIC");

        // One-character flags come in two forms here. This one is varchar(1); many others add
        // IsFixedLength and become char(1). An empty string stays empty in varchar(1) but is
        // stored as one space in char(1), so equality checks against "" can behave differently
        // between the two forms.
        entity.Property(e => e.PacBloqFms)
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_BLOQ_FMS");

        // No type, length or Unicode setting is given. The column type comes entirely from the CLR
        // type of PacCargaHor through EF Core conventions, and only the column name is fixed here.
        entity.Property(e => e.PacCargaHor).HasColumnName("pac_carga_hor");

        entity.Property(e => e.PacCargo)
        .HasMaxLength(150)
        .IsUnicode(false)
        .HasColumnName("PAC_CARGO");

        entity.Property(e => e.PacCartaoMagnetico)
        .IsFixedLength()
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("PAC_CARTAO_MAGNETICO");

        entity.Property(e => e.PacCartaoMagneticoDthr)
        .HasColumnType("datetime")
        .HasColumnName("PAC_CARTAO_MAGNETICO_DTHR");

        entity.Property(e => e.PacCartaoSus)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PAC_CARTAO_SUS");

        entity.Property(e => e.PacCceNum).HasColumnName("PAC_CCE_NUM");

        // numeric(6, 0) holds whole numbers up to 999999 in magnitude. Several code columns below
        // share this exact type, so values copied between them always fit.
        entity.Property(e => e.PacCdeCod)
        .HasColumnType("numeric(6, 0)")
        .HasColumnName("PAC_CDE_COD");

        entity.Property(e => e.PacCelular)
        .HasMaxLength(14)
        .IsUnicode(false)
        .HasColumnName("PAC_CELULAR");

        // This column is char(9). PdcRespFinCep is also char(9), but PdcContatoCep is char(10), so
        // a value moved between those columns gains or loses one trailing space of padding.
        entity.Property(e => e.PacCep)
        .IsFixedLength()
        .HasMaxLength(9)
        .IsUnicode(false)
        .HasColumnName("PAC_CEP");

        entity.Property(e => e.PacCepIndGenerico)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("pac_cep_ind_generico");

        entity.Property(e => e.PacCid)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PAC_CID");

        // numeric(2, 0) accepts whole numbers from -99 to 99. Storing 100 overflows the column.
        entity.Property(e => e.PacCimpPrioridade)
        .HasColumnType("numeric(2, 0)")
        .HasColumnName("PAC_CIMP_PRIORIDADE");

        entity.Property(e => e.PacCleCod)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_CLE_COD");

        entity.Property(e => e.PacCnesOrigem)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PAC_CNES_ORIGEM");

        entity.Property(e => e.PacCnv)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_CNV");

        entity.Property(e => e.PacCnv2)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_CNV2");

        entity.Property(e => e.PacCnv2Cod)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_CNV2_COD");

        // The two track columns are varchar(150), while the single-track column below allows 255,
        // so content that fits the single-track column may not fit either of these.
        entity.Property(e => e.PacCnvCartaoTrilha1)
        .HasMaxLength(150)
        .IsUnicode(false)
        .HasColumnName("PAC_CNV_CARTAO_TRILHA1");

        entity.Property(e => e.PacCnvCartaoTrilha2)
        .HasMaxLength(150)
        .IsUnicode(false)
        .HasColumnName("PAC_CNV_CARTAO_TRILHA2");

        entity.Property(e => e.PacCnvCartaoTrilhaUnica)
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("pac_cnv_cartao_trilha_unica");

        entity.Property(e => e.PacCnvCod)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_CNV_COD");

        // Fixed two-character codes. A one-character value is stored and read back with a trailing
        // space, for example "7" becomes "7 ".
        entity.Property(e => e.PacCodDepcnv)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PAC_COD_DEPCNV");

        entity.Property(e => e.PacCodDepcnv2)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PAC_COD_DEPCNV2");

        entity.Property(e => e.PacCodFon)
        .IsFixedLength()
        .HasMaxLength(15)
        .IsUnicode(false)
        .HasColumnName("PAC_COD_FON");

        entity.Property(e => e.PacCodFonB)
        .HasMaxLength(15)
        .IsUnicode(false)
        .HasColumnName("PAC_COD_FON_B");

        entity.Property(e => e.PacComp)
        .IsFixedLength()
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PAC_COMP");

        entity.Property(e => e.PacCompExtra)
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("PAC_COMP_EXTRA");

        entity.Property(e => e.PacContatoDia)
        .HasMaxLength(7)
        .IsUnicode(false)
        .HasColumnName("PAC_CONTATO_DIA");

        entity.Property(e => e.PacContatoObs)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("PAC_CONTATO_OBS");

        entity.Property(e => e.PacContatoTurno)
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PAC_CONTATO_TURNO");

        entity.Property(e => e.PacCtps)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PAC_CTPS");

        entity.Property(e => e.PacCtpsDtEmissao)
        .HasColumnType("datetime")
        .HasColumnName("PAC_CTPS_DT_EMISSAO");

        entity.Property(e => e.PacCtpsSerie)
        .HasMaxLength(10)
        .IsUnicode(false)
        .HasColumnName("PAC_CTPS_SERIE");

        entity.Property(e => e.PacCtpsUf)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PAC_CTPS_UF");

        entity.Property(e => e.PacDayhFreqEscola)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_DAYH_FREQ_ESCOLA");

        entity.Property(e => e.PacDayhRendaFamiliar)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_DAYH_RENDA_FAMILIAR");

        // char(8): codes shorter than eight characters come back padded to eight, which matters
        // when they are used as keys in dictionaries or compared with unpadded values.
        entity.Property(e => e.PacDiagCid)
        .IsFixedLength()
        .HasMaxLength(8)
        .IsUnicode(false)
        .HasColumnName("PAC_DIAG_CID");

        entity.Property(e => e.PacDiagTpcid)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_DIAG_TPCID");

        // The date columns from here through PacDult all share the datetime limits described
        // above: no dates before 1753, and rounded milliseconds.
        entity.Property(e => e.PacDreg)
        .HasColumnType("datetime")
        .HasColumnName("PAC_DREG");

        entity.Property(e => e.PacDtObito)
        .HasColumnType("datetime")
        .HasColumnName("PAC_DT_OBITO");

        entity.Property(e => e.PacDtUltFalta)
        .HasColumnType("datetime")
        .HasColumnName("PAC_DT_ULT_FALTA");

        entity.Property(e => e.PacDtValid)
        .HasColumnType("datetime")
        .HasColumnName("PAC_DT_VALID");

        entity.Property(e => e.PacDtValid2)
        .HasColumnType("datetime")
        .HasColumnName("PAC_DT_VALID2");

        entity.Property(e => e.PacDtcnvPag)
        .HasColumnType("datetime")
        .HasColumnName("PAC_DTCNV_PAG");

        entity.Property(e => e.PacDtcnvVal)
        .HasColumnType("datetime")
        .HasColumnName("PAC_DTCNV_VAL");

        entity.Property(e => e.PacDthrObito)
        .HasColumnType("datetime")
        .HasColumnName("pac_dthr_obito");

        entity.Property(e => e.PacDthrSocial)
        .HasColumnType("datetime")
        .HasColumnName("pac_dthr_social");

        entity.Property(e => e.PacDult)
        .HasColumnType("datetime")
        .HasColumnName("PAC_DULT");

        entity.Property(e => e.PacEmail)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("PAC_EMAIL");

        entity.Property(e => e.PacEnd)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("PAC_END");

        entity.Property(e => e.PacEndCepTit)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_END_CEP_TIT");

        // numeric(10, 0) holds up to ten whole digits, so 9999999999 is the maximum and fractions
        // are not kept.
        entity.Property(e => e.PacEndNum)
        .HasColumnType("numeric(10, 0)")
        .HasColumnName("PAC_END_NUM");

        entity.Property(e => e.PacEstCivil)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_EST_CIVIL");

        // Like the other properties without settings, this column's type depends only on the CLR
        // type of PacFalta.
        entity.Property(e => e.PacFalta).HasColumnName("PAC_FALTA");

        entity.Property(e => e.PacFlagSocial)
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("pac_flag_social");

        entity.Property(e => e.PacFone)
        .IsFixedLength()
        .HasMaxLength(14)
        .IsUnicode(false)
        .HasColumnName("PAC_FONE");

        entity.Property(e => e.PacFone2)
        .IsFixedLength()
        .HasMaxLength(14)
        .IsUnicode(false)
        .HasColumnName("PAC_FONE2");

        entity.Property(e => e.PacGfcNum).HasColumnName("PAC_GFC_NUM");

        entity.Property(e => e.PacIdAnom).HasColumnName("pac_id_anom");

        // numeric(8, 0) holds whole numbers up to 99999999.
        entity.Property(e => e.PacImgCodFoto)
        .HasColumnType("numeric(8, 0)")
        .HasColumnName("PAC_IMG_COD_FOTO");

        entity.Property(e => e.PacIndAceitaSms)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_IND_ACEITA_SMS");

        entity.Property(e => e.PacIndCnsProprio)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_IND_CNS_PROPRIO");

        entity.Property(e => e.PacIndCpfProprio)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_IND_CPF_PROPRIO");

        entity.Property(e => e.PacIndSigiloso)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_IND_SIGILOSO");

        entity.Property(e => e.PacIndVip)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_IND_VIP");

        // Some flag columns use lowercase names, such as pac_ind_whatsapp, while their neighbours
        // are uppercase. Each name must be kept as written to match the existing table.
        entity.Property(e => e.PacIndWhatsapp)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("pac_ind_whatsapp");

        entity.Property(e => e.PacLgrCod).HasColumnName("PAC_LGR_COD");

        entity.Property(e => e.PacLotacao)
        .IsFixedLength()
        .HasMaxLength(8)
        .IsUnicode(false)
        .HasColumnName("PAC_LOTACAO");

        entity.Property(e => e.PacLtaCod)
        .IsFixedLength()
        .HasMaxLength(8)
        .IsUnicode(false)
        .HasColumnName("PAC_LTA_COD");

        entity.Property(e => e.PacLtaCod2)
        .IsFixedLength()
        .HasMaxLength(8)
        .IsUnicode(false)
        .HasColumnName("PAC_LTA_COD2");

        entity.Property(e => e.PacMatrEmp)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PAC_MATR_EMP");

        entity.Property(e => e.PacMatrEmp2)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PAC_MATR_EMP2");

        entity.Property(e => e.PacMcnv)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PAC_MCNV");

        entity.Property(e => e.PacMcnv2)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PAC_MCNV2");

        entity.Property(e => e.PacMcnvAntiga)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("pac_mcnv_antiga");

        entity.Property(e => e.PacMedico).HasColumnName("PAC_MEDICO");

        entity.Property(e => e.PacNasc)
        .HasColumnType("datetime")
        .HasColumnName("PAC_NASC");

        entity.Property(e => e.PacNit)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PAC_NIT");

        // char(50): every stored name is padded to 50 characters. Code that displays or compares
        // these names in memory has to trim trailing spaces when the padding matters.
        entity.Property(e => e.PacNome)
        .IsFixedLength()
        .HasMaxLength(50)
        .IsUnicode(false)
        .HasColumnName("PAC_NOME");

        entity.Property(e => e.PacNomeMae)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("PAC_NOME_MAE");

        entity.Property(e => e.PacNomeSocial)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("pac_nome_social");

        entity.Property(e => e.PacNumDnv)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PAC_NUM_DNV");

        // This column is char(12), while PdcRespFinCpf below is varchar(16). The two differ in
        // both length and padding, so values moved between them need not match byte for byte.
        entity.Property(e => e.PacNumcpf)
        .IsFixedLength()
        .HasMaxLength(12)
        .IsUnicode(false)
        .HasColumnName("PAC_NUMCPF");

        entity.Property(e => e.PacNumrg)
        .IsFixedLength()
        .HasMaxLength(15)
        .IsUnicode(false)
        .HasColumnName("PAC_NUMRG");

        entity.Property(e => e.PacNumrgDtexp)
        .HasColumnType("datetime")
        .HasColumnName("PAC_NUMRG_DTEXP");

        entity.Property(e => e.PacNumrgOrg)
        .IsFixedLength()
        .HasMaxLength(5)
        .IsUnicode(false)
        .HasColumnName("PAC_NUMRG_ORG");

        entity.Property(e => e.PacNumrgUf)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PAC_NUMRG_UF");

        entity.Property(e => e.PacObs)
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("PAC_OBS");

        entity.Property(e => e.PacObs2)
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("PAC_OBS2");

        // IsUnicode(false) without a maximum length leaves the length open. The SQL Server
        // provider maps this to varchar(max), which, unlike the text type of PacAlerta, supports
        // the = operator.
        entity.Property(e => e.PacObsObito)
        .IsUnicode(false)
        .HasColumnName("pac_obs_obito");

        entity.Property(e => e.PacOcupVinc)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_OCUP_VINC");

        // Mapped by name only; the store type comes from the CLR type by convention.
        entity.Property(e => e.PacPacReg).HasColumnName("PAC_PAC_REG");

        // numeric(12, 6) has six digits on each side of the decimal point. The largest value is
        // 999999.999999, and a value such as 70.1234567 keeps only six decimal places.
        entity.Property(e => e.PacPeso)
        .HasColumnType("numeric(12, 6)")
        .HasColumnName("PAC_PESO");

        entity.Property(e => e.PacPesoUnid)
        .HasMaxLength(5)
        .IsUnicode(false)
        .HasColumnName("PAC_PESO_UNID");

        entity.Property(e => e.PacPessoa)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_PESSOA");

        entity.Property(e => e.PacPln2Cod)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_PLN2_COD");

        entity.Property(e => e.PacPlnCod)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_PLN_COD");

        entity.Property(e => e.PacProCod)
        .HasColumnType("numeric(6, 0)")
        .HasColumnName("PAC_PRO_COD");

        entity.Property(e => e.PacProCodOcup)
        .HasColumnType("numeric(6, 0)")
        .HasColumnName("PAC_PRO_COD_OCUP");

        entity.Property(e => e.PacPront).HasColumnName("PAC_PRONT");

        entity.Property(e => e.PacProntDthr)
        .HasColumnType("datetime")
        .HasColumnName("PAC_PRONT_DTHR");

        entity.Property(e => e.PacProntExterno).HasColumnName("PAC_PRONT_EXTERNO");

        entity.Property(e => e.PacProntIndGera)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_PRONT_IND_GERA");

        entity.Property(e => e.PacProntLoc)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_PRONT_LOC");

        entity.Property(e => e.PacProntStatus)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_PRONT_STATUS");

        entity.Property(e => e.PacProntUsrLogin)
        .IsFixedLength()
        .HasMaxLength(10)
        .IsUnicode(false)
        .HasColumnName("PAC_PRONT_USR_LOGIN");

        entity.Property(e => e.PacQuimioPrescAcesso)
        .HasMaxLength(50)
        .IsUnicode(false)
        .HasColumnName("PAC_QUIMIO_PRESC_ACESSO");

        entity.Property(e => e.PacRamal)
        .IsFixedLength()
        .HasMaxLength(5)
        .IsUnicode(false)
        .HasColumnName("PAC_RAMAL");

        // The four external register columns get names only, so their types follow the CLR types
        // of the matching properties.
        entity.Property(e => e.PacRegExterno1).HasColumnName("PAC_REG_EXTERNO1");

        entity.Property(e => e.PacRegExterno2).HasColumnName("PAC_REG_EXTERNO2");

        entity.Property(e => e.PacRegExterno3).HasColumnName("PAC_REG_EXTERNO3");

        entity.Property(e => e.PacRegExterno4).HasColumnName("PAC_REG_EXTERNO4");

        entity.Property(e => e.PacRegStrCod)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_REG_STR_COD");

        entity.Property(e => e.PacSexo)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_SEXO");

        entity.Property(e => e.PacSoBrpdh)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PAC_SO_BRPDH");

        entity.Property(e => e.PacSoCnvCod)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_SO_CNV_COD");

        entity.Property(e => e.PacSoCritConv)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PAC_SO_CRIT_CONV");

        entity.Property(e => e.PacSoDtAdm)
        .HasColumnType("datetime")
        .HasColumnName("PAC_SO_DT_ADM");

        entity.Property(e => e.PacSoDtIniFunc)
        .HasColumnType("datetime")
        .HasColumnName("PAC_SO_DT_INI_FUNC");

        // Another numeric(2, 0) column, so it also accepts only whole numbers from -99 to 99.
        entity.Property(e => e.PacSoMesPer)
        .HasColumnType("numeric(2, 0)")
        .HasColumnName("PAC_SO_MES_PER");

        entity.Property(e => e.PacSoStatus)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_SO_STATUS");

        entity.Property(e => e.PacSoStatusMotivo)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PAC_SO_STATUS_MOTIVO");

        entity.Property(e => e.PacSusSiscel)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PAC_SUS_SISCEL");

        entity.Property(e => e.PacTit)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("PAC_TIT");

        entity.Property(e => e.PacTit2)
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PAC_TIT2");

        entity.Property(e => e.PacTrat)
        .HasMaxLength(10)
        .IsUnicode(false)
        .HasColumnName("PAC_TRAT");

        entity.Property(e => e.PacUf)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PAC_UF");

        entity.Property(e => e.PacUsrLoginCad)
        .IsFixedLength()
        .HasMaxLength(10)
        .IsUnicode(false)
        .HasColumnName("PAC_USR_LOGIN_CAD");

        entity.Property(e => e.PacValid)
        .IsFixedLength()
        .HasMaxLength(15)
        .IsUnicode(false)
        .HasColumnName("PAC_VALID");

        // Stored as datetime, so it has the same 1753 lower bound and millisecond rounding as the
        // other datetime columns. Its name pairs with the key column pac_versao, but it is not
        // part of the key.
        entity.Property(e => e.PacVersaoDtHr)
        .HasColumnType("datetime")
        .HasColumnName("pac_versao_dt_hr");

        entity.Property(e => e.PacVinCCod)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("pac_vin_c_cod");

        entity.Property(e => e.PacVinSCod)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("pac_vin_s_cod");

        entity.Property(e => e.PacVinTCod)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("pac_vin_t_cod");

        // Plain varchar(30). No value conversion is configured, so whatever string is assigned is
        // stored unchanged.
        entity.Property(e => e.PacWLogin)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PAC_W_LOGIN");

        entity.Property(e => e.PacWSenha)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PAC_W_SENHA");

        entity.Property(e => e.PacZona)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PAC_ZONA");

        // Properties from here on carry the Pdc prefix and PDC_ column names but still belong to
        // the same entity and the same tbh table. No owned type or table splitting is configured,
        // so they are ordinary columns of each tbh row.
        entity.Property(e => e.PdcApelido)
        .IsFixedLength()
        .HasMaxLength(25)
        .IsUnicode(false)
        .HasColumnName("PDC_APELIDO");

        entity.Property(e => e.PdcCerCod)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PDC_CER_COD");

        entity.Property(e => e.PdcCertComarca)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_CERT_COMARCA");

        entity.Property(e => e.PdcCertDtEmis)
        .HasColumnType("datetime")
        .HasColumnName("PDC_CERT_DT_EMIS");

        // The certificate page and book columns have names only; their types come from the CLR
        // properties. PdcCertLivro2, by contrast, is an explicit varchar(10).
        entity.Property(e => e.PdcCertFolha).HasColumnName("PDC_CERT_FOLHA");

        entity.Property(e => e.PdcCertLivro).HasColumnName("PDC_CERT_LIVRO");

        entity.Property(e => e.PdcCertLivro2)
        .HasMaxLength(10)
        .IsUnicode(false)
        .HasColumnName("PDC_CERT_LIVRO_2");

        entity.Property(e => e.PdcCertNum)
        .HasMaxLength(50)
        .IsUnicode(false)
        .HasColumnName("PDC_CERT_NUM");

        entity.Property(e => e.PdcCertSubdist)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_CERT_SUBDIST");

        entity.Property(e => e.PdcCojCod)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PDC_COJ_COD");

        entity.Property(e => e.PdcContato)
        .IsFixedLength()
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_CONTATO");

        entity.Property(e => e.PdcContatoCep)
        .IsFixedLength()
        .HasMaxLength(10)
        .IsUnicode(false)
        .HasColumnName("PDC_CONTATO_CEP");

        entity.Property(e => e.PdcContatoCompl)
        .HasMaxLength(50)
        .IsUnicode(false)
        .HasColumnName("PDC_CONTATO_COMPL");

        entity.Property(e => e.PdcContatoEnd)
        .IsFixedLength()
        .HasMaxLength(50)
        .IsUnicode(false)
        .HasColumnName("PDC_CONTATO_END");

        entity.Property(e => e.PdcContatoFone)
        .IsFixedLength()
        .HasMaxLength(14)
        .IsUnicode(false)
        .HasColumnName("PDC_CONTATO_FONE");

        entity.Property(e => e.PdcContatoParent)
        .IsFixedLength()
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PDC_CONTATO_PARENT");

        entity.Property(e => e.PdcCoopetativa)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_COOPETATIVA");

        entity.Property(e => e.PdcCor)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_COR");

        entity.Property(e => e.PdcDataEntradaBrasil)
        .HasColumnType("datetime")
        .HasColumnName("PDC_DATA_ENTRADA_BRASIL");

        // The five dependant columns are identical varchar(40) mappings, so each holds at most 40
        // non-Unicode characters.
        entity.Property(e => e.PdcDep1)
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_DEP_1");

        entity.Property(e => e.PdcDep2)
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_DEP_2");

        entity.Property(e => e.PdcDep3)
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_DEP_3");

        entity.Property(e => e.PdcDep4)
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_DEP_4");

        entity.Property(e => e.PdcDep5)
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_DEP_5");

        entity.Property(e => e.PdcDomAbastAgua)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_DOM_ABAST_AGUA");

        entity.Property(e => e.PdcDomCobertoPor)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_DOM_COBERTO_POR");

        entity.Property(e => e.PdcDomDestLixo)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_DOM_DEST_LIXO");

        entity.Property(e => e.PdcDomEsgotSanit)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_DOM_ESGOT_SANIT");

        entity.Property(e => e.PdcDomIntEnergiaEletrica)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_DOM_INT_ENERGIA_ELETRICA");

        // No settings apart from the name; the column type follows the CLR type of
        // PdcDomNumComodos.
        entity.Property(e => e.PdcDomNumComodos).HasColumnName("PDC_DOM_NUM_COMODOS");

        entity.Property(e => e.PdcDomTipo)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_DOM_TIPO");

        entity.Property(e => e.PdcDomTratAgua)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_DOM_TRAT_AGUA");

        entity.Property(e => e.PdcEmpresa)
        .HasMaxLength(50)
        .IsUnicode(false)
        .HasColumnName("PDC_EMPRESA");

        entity.Property(e => e.PdcGrauInstr)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_GRAU_INSTR");

        entity.Property(e => e.PdcIdiomas)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("PDC_IDIOMAS");

        entity.Property(e => e.PdcIndBrasileiro)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_IND_BRASILEIRO");

        entity.Property(e => e.PdcIndFrequentaEscola)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_IND_FREQUENTA_ESCOLA");

        entity.Property(e => e.PdcIndicDetalhe)
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_INDIC_DETALHE");

        entity.Property(e => e.PdcIndicTipo)
        .IsFixedLength()
        .HasMaxLength(3)
        .IsUnicode(false)
        .HasColumnName("PDC_INDIC_TIPO");

        // char(20) here, while PdcNaturalidade and PdcRespFinNacionalidade are varchar(20). The
        // same text is padded in this column but not in the other two.
        entity.Property(e => e.PdcNacionalidade)
        .IsFixedLength()
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_NACIONALIDADE");

        entity.Property(e => e.PdcNaturalidade)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_NATURALIDADE");

        entity.Property(e => e.PdcNaturalidadeCdeCod)
        .HasColumnType("numeric(6, 0)")
        .HasColumnName("PDC_NATURALIDADE_CDE_COD");

        entity.Property(e => e.PdcNaturalidadeUf)
        .IsFixedLength()
        .HasMaxLength(2)
        .IsUnicode(false)
        .HasColumnName("PDC_NATURALIDADE_UF");

        entity.Property(e => e.PdcNomePai)
        .IsFixedLength()
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_NOME_PAI");

        entity.Property(e => e.PdcObs)
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("PDC_OBS");

        entity.Property(e => e.PdcOutroDocNum)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PDC_OUTRO_DOC_NUM");

        entity.Property(e => e.PdcOutroDocTipo)
        .IsFixedLength()
        .HasMaxLength(5)
        .IsUnicode(false)
        .HasColumnName("PDC_OUTRO_DOC_TIPO");

        entity.Property(e => e.PdcPaiSigla)
        .IsFixedLength()
        .HasMaxLength(4)
        .IsUnicode(false)
        .HasColumnName("PDC_PAI_SIGLA");

        entity.Property(e => e.PdcPisPasep)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PDC_PIS_PASEP");

        entity.Property(e => e.PdcProced)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PDC_PROCED");

        entity.Property(e => e.PdcReligiao)
        .IsFixedLength()
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_RELIGIAO");

        // Shares the numeric(6, 0) type with the other code columns, so values up to 999999 can
        // move between them without overflow.
        entity.Property(e => e.PdcRespFinCde)
        .HasColumnType("numeric(6, 0)")
        .HasColumnName("PDC_RESP_FIN_CDE");

        entity.Property(e => e.PdcRespFinCep)
        .IsFixedLength()
        .HasMaxLength(9)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_CEP");

        entity.Property(e => e.PdcRespFinCompl)
        .IsFixedLength()
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_COMPL");

        entity.Property(e => e.PdcRespFinCpf)
        .HasMaxLength(16)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_CPF");

        entity.Property(e => e.PdcRespFinEmail)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_EMAIL");

        entity.Property(e => e.PdcRespFinEnd)
        .IsFixedLength()
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_END");

        // numeric(18, 0) holds up to eighteen whole digits, which is far wider than the
        // numeric(10, 0) used for PAC_END_NUM. A value copied from here to there can therefore
        // overflow.
        entity.Property(e => e.PdcRespFinEndNum)
        .HasColumnType("numeric(18, 0)")
        .HasColumnName("PDC_RESP_FIN_END_NUM");

        entity.Property(e => e.PdcRespFinFone1)
        .IsFixedLength()
        .HasMaxLength(14)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_FONE1");

        entity.Property(e => e.PdcRespFinFone2)
        .IsFixedLength()
        .HasMaxLength(14)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_FONE2");

        entity.Property(e => e.PdcRespFinNacionalidade)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_NACIONALIDADE");

        entity.Property(e => e.PdcRespFinNaturalidade)
        .HasMaxLength(20)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_NATURALIDADE");

        entity.Property(e => e.PdcRespFinNome)
        .IsFixedLength()
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_NOME");

        entity.Property(e => e.PdcRespFinParent)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_PARENT");

        entity.Property(e => e.PdcRespFinRg)
        .IsFixedLength()
        .HasMaxLength(15)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_FIN_RG");

        entity.Property(e => e.PdcRespLegalFone)
        .HasMaxLength(15)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_LEGAL_FONE");

        entity.Property(e => e.PdcRespLegalNome)
        .HasMaxLength(40)
        .IsUnicode(false)
        .HasColumnName("PDC_RESP_LEGAL_NOME");

        // Both legal-representative description columns are lowercase varchar(255), unlike the
        // uppercase PDC_RESP_LEGAL_ columns just above.
        entity.Property(e => e.PdcRespLegalParentesco)
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("pdc_resp_legal_parentesco");

        entity.Property(e => e.PdcRespLegalSituacao)
        .HasMaxLength(255)
        .IsUnicode(false)
        .HasColumnName("pdc_resp_legal_situacao");

        entity.Property(e => e.PdcRnAlimentacao)
        .HasMaxLength(100)
        .IsUnicode(false)
        .HasColumnName("PDC_RN_ALIMENTACAO");

        entity.Property(e => e.PdcRnAmamentado)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_RN_AMAMENTADO");

        entity.Property(e => e.PdcRnAntibiotico)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_RN_ANTIBIOTICO");

        entity.Property(e => e.PdcRnGemelar)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_RN_GEMELAR");

        // numeric(8, 4) keeps four digits on each side of the decimal point, so the maximum is
        // 9999.9999 and a fifth decimal place is not kept.
        entity.Property(e => e.PdcRnPesoAoNascer)
        .HasColumnType("numeric(8, 4)")
        .HasColumnName("PDC_RN_PESO_AO_NASCER");

        entity.Property(e => e.PdcRnPremIdGest).HasColumnName("PDC_RN_PREM_ID_GEST");

        entity.Property(e => e.PdcRnPrematuro)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_RN_PREMATURO");

        entity.Property(e => e.PdcRnStatus)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_RN_STATUS");

        entity.Property(e => e.PdcRnStatusDthr)
        .HasColumnType("datetime")
        .HasColumnName("PDC_RN_STATUS_DTHR");

        entity.Property(e => e.PdcRnTransfDt)
        .HasColumnType("datetime")
        .HasColumnName("PDC_RN_TRANSF_DT");

        entity.Property(e => e.PdcRnTransfusao)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_RN_TRANSFUSAO");

        entity.Property(e => e.PdcSEtniaCod)
        .IsFixedLength()
        .HasMaxLength(4)
        .IsUnicode(false)
        .HasColumnName("PDC_S_ETNIA_COD");

        // Only the column name is set, even though the call spans two lines; the type follows the
        // CLR type of PdcTipoIcms.
        entity.Property(e => e.PdcTipoIcms)
        .HasColumnName("pdc_tipo_icms");

        entity.Property(e => e.PdcTipoPessoaRespFin)
        .IsFixedLength()
        .HasMaxLength(1)
        .IsUnicode(false)
        .HasColumnName("PDC_TIPO_PESSOA_RESP_FIN");

        entity.Property(e => e.PdcTitEleitor)
        .HasMaxLength(30)
        .IsUnicode(false)
        .HasColumnName("PDC_TIT_ELEITOR");

        entity.Property(e => e.PdcTitEleitorSecao)
        .HasMaxLength(5)
        .IsUnicode(false)
        .HasColumnName("PDC_TIT_ELEITOR_SECAO");

        // This is the last explicit mapping. Any Tbh property not named in this block still maps
        // by EF Core convention, to a column named after the property, unless it is excluded
        // elsewhere.
        entity.Property(e => e.PdcTitEleitorZona)
        .HasMaxLength(5)
        .IsUnicode(false)
        .HasColumnName("PDC_TIT_ELEITOR_ZONA");

        });
    }
}
