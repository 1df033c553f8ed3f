/*
 * Holds one mutable record of many settings and reference values, identified by the string CnvCod,
 * together with object links to related records. Almost every scalar is nullable, so an unset
 * value stays null; only CnvCod and CnvMfimUrgSab are not nullable. Single-object links start as
 * null, while each collection link starts as an empty List, so code can add to it on a fresh
 * instance without a null check. A Cnv can point to one other Cnv and also list the Cnv objects
 * that point back to it.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

/// <summary>
/// There is no constructor and no logic: every member is an auto-property with a public getter and
/// setter, so any caller can change any value and nothing here checks ranges, formats or
/// consistency between related fields.
/// </summary>
public class Cnv
{
    /// <summary>
    /// Declared non-nullable but starts as null through the null-forgiving initializer, so it must
    /// be assigned before anything reads it; it is the only string property without a question
    /// mark.
    /// </summary>
    public string CnvCod { get; set; } = null!;

    public string? CnvNome { get; set; }

    public string? CnvRsoc { get; set; }

    public string? CnvCont { get; set; }

    public string? CnvFone { get; set; }

    public string? CnvFax { get; set; }

    public string? CnvTab { get; set; }

    public string? CnvTabm { get; set; }

    public string? CnvBase { get; set; }

    public string? CnvStat { get; set; }

    public string? CnvInst { get; set; }

    public string? CnvContrato { get; set; }

    /// <summary>
    /// short? limits this to -32768 through 32767, and null means no value was set.
    /// </summary>
    public short? CnvRamal { get; set; }

    public string? CnvEnd { get; set; }

    public string? CnvComp { get; set; }

    public string? CnvCep { get; set; }

    /// <summary>
    /// Stored as decimal? rather than an integer type, so values with a fractional part are
    /// accepted and null means unset.
    /// </summary>
    public decimal? CnvCdeCod { get; set; }

    public string? CnvCgc { get; set; }

    public string? CnvInscEst { get; set; }

    public string? CnvInscMun { get; set; }

    public short? CnvItensOs { get; set; }

    public string? CnvTipoFat { get; set; }

    public string? CnvRegConv { get; set; }

    public string? CnvTipoDv { get; set; }

    public string? CnvGenerico { get; set; }

    /// <summary>
    /// The HiniUrg and HfimUrg properties come in matched pairs for Dutil, Sab, Dom, DutilTx and
    /// SabTx, all decimal?; nothing in the class keeps the first of a pair at or below the second
    /// or requires both to be set together.
    /// </summary>
    public decimal? CnvHiniUrgDutil { get; set; }

    public decimal? CnvHfimUrgDutil { get; set; }

    public decimal? CnvHiniUrgSab { get; set; }

    public decimal? CnvHfimUrgSab { get; set; }

    public string? CnvTipo { get; set; }

    public decimal? CnvCctCodDef { get; set; }

    public decimal? CnvCctCodTrans { get; set; }

    public short? CnvPrazoRev { get; set; }

    public string? CnvCaixaFatura { get; set; }

    public decimal? CnvOssFatura { get; set; }

    public int? CnvEmpCod { get; set; }

    public decimal? CnvHiniUrgDom { get; set; }

    public decimal? CnvHfimUrgDom { get; set; }

    public string? CnvTipoPrazoRev { get; set; }

    public string? CnvCcrBanco { get; set; }

    public decimal? CnvCustoFinanceiro { get; set; }

    public decimal? CnvCustoTribDiretos { get; set; }

    public decimal? CnvCustoPrazoReceb { get; set; }

    /// <summary>
    /// Seven CamposObrig strings (plain, Os, Tam, Int, OsFat, TamFat, IntFat) share a naming
    /// pattern, but each is stored and set on its own and changing one leaves the others untouched.
    /// </summary>
    public string? CnvCamposObrig { get; set; }

    public string? CnvCamposObrigOs { get; set; }

    public string? CnvCodMat { get; set; }

    public string? CnvCodMed { get; set; }

    public string? CnvCodFilme { get; set; }

    public string? CnvTipoCid { get; set; }

    public decimal? CnvPrazoVctoFat { get; set; }

    public decimal? CnvFatPorNfs { get; set; }

    public decimal? CnvValidSolicDias { get; set; }

    public string? CnvTipoUrg { get; set; }

    public string? CnvExportSimo { get; set; }

    public string? CnvSoPcmso { get; set; }

    public string? CnvSoPpra { get; set; }

    /// <summary>
    /// CnvSoViasAso, CnvSoPsvCoord and CnvSoGrauRisco are int? rather than the short? used for
    /// CnvRamal and CnvPrazoRev, so they accept the full int range.
    /// </summary>
    public int? CnvSoViasAso { get; set; }

    public int? CnvSoPsvCoord { get; set; }

    public int? CnvSoGrauRisco { get; set; }

    public string? CnvSoAtvCod { get; set; }

    public string? CnvIndCopartic { get; set; }

    public decimal? CnvPercCopartic { get; set; }

    public int? CnvSoPsvCoord2 { get; set; }

    public string? CnvCoparticEscopo { get; set; }

    public string? CnvPrazoVctoFatTipo { get; set; }

    public string? CnvIndAbramge { get; set; }

    public string? CnvCamposObrigTam { get; set; }

    public string? CnvCamposObrigInt { get; set; }

    public string? CnvGccCod { get; set; }

    public string? CnvObs { get; set; }

    public string? CnvCamposObrigOsFat { get; set; }

    public string? CnvCamposObrigTamFat { get; set; }

    public string? CnvCamposObrigIntFat { get; set; }

    public string? CnvSoBrpdh { get; set; }

    public string? CnvSoRespLegalNome { get; set; }

    public string? CnvSoRespLegalNit { get; set; }

    public string? CnvAbramgeCodConv { get; set; }

    public string? CnvAbramgeCodOrigem { get; set; }

    public string? CnvCodPrestador { get; set; }

    public string? CnvMatricIni { get; set; }

    public string? CnvIndGuiaContador { get; set; }

    /// <summary>
    /// CnvGuiaContIni and CnvGuiaContFim form a decimal? pair, and CnvGuiaConsContIni and
    /// CnvGuiaConsContFim further down form an int? pair; nothing here requires the Ini value to be
    /// below the Fim value or both to be present.
    /// </summary>
    public decimal? CnvGuiaContIni { get; set; }

    public decimal? CnvGuiaContFim { get; set; }

    public string? CnvAutor { get; set; }

    public string? CnvPror { get; set; }

    public string? CnvEletivos { get; set; }

    public string? CnvEmergencia { get; set; }

    public string? CnvExtenAssist { get; set; }

    public string? CnvTransProg { get; set; }

    public string? CnvTransNprog { get; set; }

    public string? CnvExamLab { get; set; }

    public string? CnvAltaObito { get; set; }

    public string? CnvFatur { get; set; }

    public string? CnvIndNumContaGuia { get; set; }

    public string? CnvCentralizadorBradesco { get; set; }

    public string? CnvGuiaContFormato { get; set; }

    public decimal? CnvHfimUrgDutilTx { get; set; }

    public decimal? CnvVlCopartic { get; set; }

    public string? CnvRegAns { get; set; }

    public string? CnvExpFormatoMatric { get; set; }

    public string? CnvSiglaOperadora { get; set; }

    public int? CnvLimiteChAmb { get; set; }

    public decimal? CnvGuiaQtDigitos { get; set; }

    public string? CnvIndDiariaLancDia { get; set; }

    public int? CnvPsvFatDefault { get; set; }

    public string? CnvCodExterno { get; set; }

    public string? CnvIndConsFilme { get; set; }

    public string? CnvIndLaudoSigiloso { get; set; }

    public string? CnvGuiaTpValid { get; set; }

    public string? CnvIndExportaCih { get; set; }

    public decimal? CnvHiniUrgDutilTx { get; set; }

    public string? CnvEndRef { get; set; }

    public int? CnvGuiaConsContIni { get; set; }

    public int? CnvGuiaConsContFim { get; set; }

    public string? CnvTissTamGuia { get; set; }

    public string? CnvTissGuiaCons { get; set; }

    public string? CnvIndTiss { get; set; }

    public string? CnvGuiaContFormatoCons { get; set; }

    public decimal? CnvImgCodLogo { get; set; }

    public decimal? CnvHiniUrgSabTx { get; set; }

    public decimal? CnvHfimUrgSabTx { get; set; }

    public string? CnvCodPolimed { get; set; }

    public int? CnvSenhaQtDigitos { get; set; }

    public string? CnvIndTamConsSolic { get; set; }

    public int? CnvPrazoRecebAmostra { get; set; }

    public string? CnvIndGuiaItem { get; set; }

    public string? CnvIndHonUnico { get; set; }

    public string? CnvSaudedCod { get; set; }

    public string? CnvSenhaMascara { get; set; }

    public string? CnvTissIndPrintHiEmp { get; set; }

    public string? CnvTissIndTaxaSolicitavel { get; set; }

    public string? CnvTissIndSuprimeFatMed { get; set; }

    public string? CnvTissObsPadrao { get; set; }

    public string? CnvIndProfContratSolic { get; set; }

    public string? CnvTissIndHonGuiaHi { get; set; }

    public string? CnvIndMedGenerico { get; set; }

    public string? CnvTissCategHi { get; set; }

    public string? CnvTissIndNamespace { get; set; }

    public string? CnvTissIndFatMedVlrZero { get; set; }

    public string? CnvTissIndOdTotalZero { get; set; }

    public string? CnvTissIndCoperSeparado { get; set; }

    public string? CnvTissIndGuiaPorSenha { get; set; }

    public string? CnvTissIndAgrupaHonCir { get; set; }

    public string? CnvTissIndCoperOutDesp { get; set; }

    public string? CnvIndProcSerie { get; set; }

    public string? CnvIndBiometria { get; set; }

    public string? CnvTissIndDataAss { get; set; }

    public string? CnvTissIndConsMatMed { get; set; }

    public string? CnvIndCbhpm { get; set; }

    /// <summary>
    /// A DateTime? carries no time zone rule of its own; its Kind is whatever the assigning code
    /// gives it, and null means no date.
    /// </summary>
    public DateTime? CnvDtUltAjuste { get; set; }

    public DateTime? CnvDtContrato { get; set; }

    public string? CnvTissTotalOd { get; set; }

    public string? CnvIndCrgAuxMaior { get; set; }

    public string? CnvCodIdxnet { get; set; }

    public string? CnvIndCartaoMagnetico { get; set; }

    public string? CnvTissIndQuebraSolic { get; set; }

    /// <summary>
    /// CnvSoDtValidIni may be set later than CnvSoDtValidFim, or either may be null alone, since
    /// both are independent settable properties.
    /// </summary>
    public DateTime? CnvSoDtValidIni { get; set; }

    public DateTime? CnvSoDtValidFim { get; set; }

    public string? CnvSoTipoContrato { get; set; }

    public int? CnvIniDiaria { get; set; }

    public string? CnvTissIndOdonto { get; set; }

    public string? CnvIndIpsemg { get; set; }

    public string? CnvTissIndFatCirurgiao { get; set; }

    public int? CnvGuiaConsContAlerta { get; set; }

    public int? CnvGuiaContAlerta { get; set; }

    public string? CnvSoTxSituacao { get; set; }

    public string? CnvTissIndHiSemPacote { get; set; }

    public string? CnvOrizonLogin { get; set; }

    public string? CnvOrizonSenha { get; set; }

    public string? CnvOrizonTerminal { get; set; }

    public string? CnvOrizonCodPrestador { get; set; }

    public string? CnvTissCboVersao { get; set; }

    public decimal? CnvFatorInst { get; set; }

    public int? CnvTamToleraExcedeMin { get; set; }

    public decimal? CnvTamLimiteValor { get; set; }

    public int? CnvTamExcedeIniH { get; set; }

    public int? CnvTamExcedeCobraMin { get; set; }

    public string? CnvTamExcedeHoraIndiv { get; set; }

    public string? CnvIndMedlink { get; set; }

    public string? CnvTissIndFontPagTipo { get; set; }

    public string? CnvTissIndQuebraGrauPartic { get; set; }

    public string? CnvTissIndQuebraGrauPart { get; set; }

    public decimal? CnvLimiteVlrAmb { get; set; }

    public string? CnvIndLacPadraoExcede { get; set; }

    public string? CnvTissIndWsSolic { get; set; }

    public string? CnvTissNoProfExec { get; set; }

    public string? CnvLaudoEmail { get; set; }

    /// <summary>
    /// Nothing restricts this int? to positive values; 0, negatives and null are all stored as
    /// given.
    /// </summary>
    public int? CnvTissCopias { get; set; }

    public string? CnvCabNome { get; set; }

    public string? CnvTissIndQuebraData { get; set; }

    public int? CnvDiasPrazoMaxEnvio { get; set; }

    public string? CnvIndTissConsolidExame { get; set; }

    public string? CnvIndEmiteAso { get; set; }

    public string? CnvIndTpReduc { get; set; }

    public string? CnvIndBloqPrtLaudo { get; set; }

    public string? CnvBloqPrtLaudoMsg { get; set; }

    public string? CnvIndBloqConsRev { get; set; }

    public string? CnvTissGuiaPrtVlr { get; set; }

    public int? CnvIndGuiaItemQt { get; set; }

    public string? CnvIndOsmCnpjCrm { get; set; }

    public int? CnvPrazoRecursoGlosa { get; set; }

    public string? CnvIndQuebraGih { get; set; }

    public string? CnvTissDescCirAux { get; set; }

    public string? CnvIndTissConsolidCirurg { get; set; }

    public string? CnvTipoEntregaExame { get; set; }

    public string? CnvOrizonIndPreSenha { get; set; }

    public string? CnvIndFilmeArred { get; set; }

    public string? CnvIndPrecoArred { get; set; }

    public string? CnvCpfSolicUnimed { get; set; }

    /// <summary>
    /// Typed like CnvCod and named after the self-link CnvDuplicCnvCodNavigation below; setting one
    /// of the two does not update the other in this class.
    /// </summary>
    public string? CnvDuplicCnvCod { get; set; }

    public string? CnvExibeEquipeSadtV3 { get; set; }

    public string? CnvIndGuiaQtDia { get; set; }

    /// <summary>
    /// The only int here without a question mark, so it cannot hold null and reads as 0 until set,
    /// unlike the nullable HiniUrg and HfimUrg properties.
    /// </summary>
    public int CnvMfimUrgSab { get; set; }

    public string? CnvPacoteCtfCateg { get; set; }

    public string? CnvTissTamConsQbMed { get; set; }

    public string? CnvIndFechaParcial { get; set; }

    public string? CnvCotNeCnvCod { get; set; }

    public int? CnvDigitosCodMat { get; set; }

    public string? CnvIndClickvitaAgd { get; set; }

    public int? CnvMatrQtdDigDesc { get; set; }

    public int? CnvCtleQtdDig { get; set; }

    public string? CnvFontRemunCiha { get; set; }

    public string? CnvIndCadWeblaudos { get; set; }

    /// <summary>
    /// A plain settable DateTime?; no code here updates it when other properties change.
    /// </summary>
    public DateTime? CnvDthrAlter { get; set; }

    public DateTime? CnvDthrEnvioBoaconsulta { get; set; }

    public string? CnvIndBoaconsulta { get; set; }

    public string? CnvIndBoaconsultaWl { get; set; }

    public string? CnvBcsCarriersId { get; set; }

    public string? CnvDescEstendidaBcs { get; set; }

    public string? CnvBcsIndObrigPlan { get; set; }

    public string? CnvBcsIndObrigMat { get; set; }

    public string? CnvTipoCnes { get; set; }

    public string? CnvUtc { get; set; }

    public string? CnvIndVerao { get; set; }

    public string? CnvIndDtUltmens { get; set; }

    public string? CnvIndApiAgenda { get; set; }

    public string? CnvStrCodPed { get; set; }

    /// <summary>
    /// Collection links are initialized to empty List instances, so on a new Cnv they are not null
    /// and Count is 0; a caller can still assign null through the public setter.
    /// </summary>
    public virtual ICollection<Agm> Agms { get; set; } = new List<Agm>();

    public virtual ICollection<Cfg> Cfgs { get; set; } = new List<Cfg>();

    /// <summary>
    /// Optional single link to another Cnv, null when there is none. Because the type is Cnv
    /// itself, links can form a chain or a cycle, so code that follows them repeatedly must track
    /// visited entries to avoid looping.
    /// </summary>
    public virtual Cnv? CnvDuplicCnvCodNavigation { get; set; }

    /// <summary>
    /// The reverse side of the self-link, listing the Cnv objects whose single link points at this
    /// one; nothing in this class keeps the two sides in step when either is changed.
    /// </summary>
    public virtual ICollection<Cnv> InverseCnvDuplicCnvCodNavigation { get; set; } = new List<Cnv>();

    /// <summary>
    /// Optional single link to an Img; the scalar CnvImgCodLogo is stored separately and this class
    /// does not keep the two in step.
    /// </summary>
    public virtual Img? CnvImgCodLogoNavigation { get; set; }

    /// <summary>
    /// Three separate optional links to Psv, each beside an int? scalar of matching name
    /// (CnvPsvFatDefault, CnvSoPsvCoord2, CnvSoPsvCoord); the same Psv object may appear in more
    /// than one of them.
    /// </summary>
    public virtual Psv? CnvPsvFatDefaultNavigation { get; set; }

    public virtual Psv? CnvSoPsvCoord2Navigation { get; set; }

    public virtual Psv? CnvSoPsvCoordNavigation { get; set; }

    public virtual ICollection<Loc> Locs { get; set; } = new List<Loc>();

    /// <summary>
    /// Two separate Osm collections, one per relation name; the same Osm can appear in both, so
    /// merging them needs de-duplication if each Osm should count once.
    /// </summary>
    public virtual ICollection<Osm> OsmOsmCmlCnvCodNavigations { get; set; } = new List<Osm>();

    public virtual ICollection<Osm> OsmOsmCnvNavigations { get; set; } = new List<Osm>();

    /// <summary>
    /// Three Pac collections, each for a different relation name (PacCnv2, PacCnv, PacSoCnvCod); a
    /// Pac may be in several of them, and each starts empty.
    /// </summary>
    public virtual ICollection<Pac> PacPacCnv2Navigations { get; set; } = new List<Pac>();

    public virtual ICollection<Pac> PacPacCnvNavigations { get; set; } = new List<Pac>();

    public virtual ICollection<Pac> PacPacSoCnvCodNavigations { get; set; } = new List<Pac>();

    public virtual ICollection<Smm> Smms { get; set; } = new List<Smm>();
}
