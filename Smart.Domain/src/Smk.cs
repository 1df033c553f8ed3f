/*
 * Holds one Smk record as a flat set of public auto-properties with no logic. The scalar fields
 * come first, then navigation references and collections pointing at Agm, Loc, Psv, Rcl, Smm, Str
 * and other Smk instances, then a second block of scalars. No member validates, derives or
 * synchronizes anything. Every rule about values, such as ranges, the pairing of a scalar with its
 * navigation or consistency between related fields, has to be kept by whoever fills the object. On
 * construction the collections hold empty lists, non-nullable numeric properties hold 0 and all
 * other reference-typed properties hold null.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

/// <summary>
/// The class is not sealed, and only the navigation members are virtual, so a derived type can
/// override those but not the scalar properties.
/// </summary>
public class Smk
{
    /// <summary>
    /// SmkTipo, SmkCod and SmkIndPendDefault use the null! initializer, which only silences the
    /// non-nullable warning; a new instance still holds null in them until a value is assigned.
    /// </summary>
    public string SmkTipo { get; set; } = null!;

    public string SmkCod { get; set; } = null!;

    public string? SmkRot { get; set; }

    public string? SmkNome { get; set; }

    public string? SmkCtf { get; set; }

    /// <summary>
    /// Scalar counterpart of SmkStrNavigation; both are plain auto-properties, so assigning one
    /// leaves the other unchanged.
    /// </summary>
    public string? SmkStr { get; set; }

    public string? SmkLd { get; set; }

    /// <summary>
    /// short? limits values to -32768..32767, and an explicit cast from a larger int wraps in an
    /// unchecked context, for example (short)40000 becomes -25536.
    /// </summary>
    public short? SmkAgd { get; set; }

    public decimal? SmkEld { get; set; }

    public string? SmkAmb { get; set; }

    public short? SmkCmp { get; set; }

    public string? SmkInst { get; set; }

    /// <summary>
    /// Like the other Ind* members apart from SmkIndCurva, this is a free-form string?; nothing
    /// here limits it to a set of values, so any string or null is stored.
    /// </summary>
    public string? SmkIndMed { get; set; }

    public string? SmkGmmCod { get; set; }

    public short? SmkOrdem { get; set; }

    public string? SmkSexo { get; set; }

    public string? SmkStatus { get; set; }

    public string? SmkSus { get; set; }

    public string? SmkTipoAmostra { get; set; }

    public string? SmkPacote { get; set; }

    public string? SmkTipoDoc { get; set; }

    public string? SmkEtiCod { get; set; }

    public string? SmkLdTipo { get; set; }

    public decimal? SmkFatorBrasindice { get; set; }

    public decimal? SmkPrecoCusto { get; set; }

    public string? SmkFichaClinica { get; set; }

    public string? SmkUnTpPartic { get; set; }

    public string? SmkUnTpTabela { get; set; }

    public string? SmkTipoConsulta { get; set; }

    public string? SmkGssCod { get; set; }

    /// <summary>
    /// SmkSmkIndivTipo and SmkSmkIndivCod have the same Tipo/Cod string shape as SmkTipo and
    /// SmkCod, but no navigation in this class is tied to them; SmkSmkIndivFator is set separately
    /// and may be null.
    /// </summary>
    public string? SmkSmkIndivTipo { get; set; }

    public string? SmkSmkIndivCod { get; set; }

    public decimal? SmkSmkIndivFator { get; set; }

    public string? SmkTerc { get; set; }

    public int? SmkTercEmpCod { get; set; }

    public string? SmkApac { get; set; }

    public string? SmkAbrev { get; set; }

    public string? SmkUnDestino { get; set; }

    public string? SmkUnDestinoCod { get; set; }

    public string? SmkIndPrecoConv { get; set; }

    public string? SmkSusFaixaEtaria { get; set; }

    public string? SmkUnmCod { get; set; }

    public string? SmkDescExtendida { get; set; }

    public string? SmkFornecedor { get; set; }

    public string? SmkExmCentroCir { get; set; }

    public string? SmkCodSimpro { get; set; }

    public string? SmkSusCodAih { get; set; }

    /// <summary>
    /// SmkSusValorSh, Sp, Sadt and Pp are nullable, so null stays distinct from 0;
    /// SmkSusValorSanest, by contrast, is non-nullable and reads 0 when never set.
    /// </summary>
    public decimal? SmkSusValorSh { get; set; }

    public decimal? SmkSusValorSp { get; set; }

    public decimal? SmkSusValorSadt { get; set; }

    public decimal? SmkSusPp { get; set; }

    /// <summary>
    /// SmkIdadeMin and SmkIdadeMax (decimal?) coexist with SmkIdadeMinDias and SmkIdadeMaxDias
    /// (int?); nothing converts between them or checks Min &lt;= Max, so Min 60 with Max 18 is
    /// stored as given.
    /// </summary>
    public decimal? SmkIdadeMin { get; set; }

    public decimal? SmkIdadeMax { get; set; }

    public string? SmkIndSus { get; set; }

    public string? SmkIndCqe { get; set; }

    public string? SmkTipoPrecoSimpro { get; set; }

    public string? SmkIndColetadeira { get; set; }

    public decimal? SmkEldHoras { get; set; }

    public string? SmkSusBpaTpa { get; set; }

    public string? SmkSusBpaGra { get; set; }

    public string? SmkCcih { get; set; }

    public string? SmkApacProcAux { get; set; }

    public string? SmkIndCofins { get; set; }

    public string? SmkAmQtde { get; set; }

    public string? SmkAmPreserv { get; set; }

    public string? SmkAmRecipiente { get; set; }

    public string? SmkApacFinalidade { get; set; }

    public string? SmkApacCids { get; set; }

    public string? SmkApacMorf { get; set; }

    /// <summary>
    /// Despite the Ind prefix this one is decimal?, not string, so it cannot be compared with the
    /// string Ind* members without conversion.
    /// </summary>
    public decimal? SmkIndCurva { get; set; }

    public string? SmkIndPexLea { get; set; }

    public decimal? SmkExpUnimedSolQtFator { get; set; }

    public string? SmkIndLdRev { get; set; }

    public string? SmkIndVdf { get; set; }

    public string? SmkIndAgdSessoes { get; set; }

    public string? SmkIndDicom { get; set; }

    public decimal? SmkPexIntervMin { get; set; }

    public string? SmkIndOftOlho { get; set; }

    public string? SmkIndLibAuto { get; set; }

    public string? SmkCodExterno { get; set; }

    /// <summary>
    /// Scalar counterpart of SmkPsvExeDefaultNavigation; setting one does not update the other, so
    /// callers must keep them in step.
    /// </summary>
    public int? SmkPsvExeDefault { get; set; }

    /// <summary>
    /// Non-nullable, so a new instance reads 0 and an unset value cannot be told apart from an
    /// explicit 0; the same holds for SmkQtdeDefault and SmkSimproFator.
    /// </summary>
    public decimal SmkSusValorSanest { get; set; }

    public string? SmkIndUsual { get; set; }

    public short? SmkOrdemFila { get; set; }

    public decimal? SmkPercLibAuto { get; set; }

    public string? SmkResultComp { get; set; }

    public string? SmkIndLibEspecial { get; set; }

    public string? SmkIndLiberaLeuco { get; set; }

    public string? SmkIndInfoMedico { get; set; }

    public decimal SmkQtdeDefault { get; set; }

    public string? SmkUsaContadorEti { get; set; }

    public decimal? SmkPercLibEspecial { get; set; }

    public string? SmkIndAlertaAlterado { get; set; }

    public decimal SmkSimproFator { get; set; }

    public string? SmkDicomStationAetitle { get; set; }

    public string? SmkIndLabDuplaDigit { get; set; }

    public string? SmkIndFrac { get; set; }

    public string? SmkExameDiaExec { get; set; }

    public string? SmkCabNome { get; set; }

    public string? SmkSusAihAto { get; set; }

    public string? SmkSusIndProcEspecial { get; set; }

    public decimal? SmkSusPontosAto { get; set; }

    public string? SmkSusCodSipac { get; set; }

    public int? SmkTempoTravaLaudo { get; set; }

    public string? SmkSusProcAtoClinico { get; set; }

    public decimal? SmkSusPontosAnest { get; set; }

    public string? SmkSusAihVinculo { get; set; }

    public string? SmkSusEscopo { get; set; }

    public string? SmkDzsetPrestador { get; set; }

    public string? SmkSusAihAtoCpf { get; set; }

    public string? SmkSusCodUnico { get; set; }

    public string? SmkTissValorZero { get; set; }

    public string? SmkIndWebLaudo { get; set; }

    public string? SmkSusCampoValor { get; set; }

    public string? SmkLacFormPadrao { get; set; }

    public string? SmkTissGrauPart { get; set; }

    public int? SmkAgdTempoPreparo { get; set; }

    public int? SmkLacSessaoTempo { get; set; }

    public string? SmkIndGeraOsRcl { get; set; }

    public string? SmkTissIndTaxaSolicitavel { get; set; }

    public string? SmkIndAssinar { get; set; }

    public string? SmkInstIniPopup { get; set; }

    /// <summary>
    /// Nullable DateTime, where null means no value, distinct from DateTime.MinValue; the
    /// DateTimeKind is whatever the assigning code supplies, since nothing here normalizes it.
    /// </summary>
    public DateTime? SmkInstPopupPrazo { get; set; }

    public decimal? SmkSusTuPontos { get; set; }

    public decimal? SmkSusTuPp { get; set; }

    public string? SmkEspCod { get; set; }

    public string? SmkIndAtende { get; set; }

    public string? SmkSrtnPatologia { get; set; }

    public int? SmkEtiQtdeDef { get; set; }

    public string? SmkIndSigiloso { get; set; }

    public int? SmkApacTempo { get; set; }

    public int? SmkSrtnFase { get; set; }

    public int? SmkAmostraTempoDescarte { get; set; }

    public string? SmkPnPatologia { get; set; }

    public string? SmkCodNcm { get; set; }

    public string? SmkTpPacote { get; set; }

    public string? SmkIndFilaOs { get; set; }

    public string? SmkTissIndOdonto { get; set; }

    public string? SmkIpsemgIndBilateral { get; set; }

    public int? SmkLdwRlsCodPrt { get; set; }

    public string? SmkIndConfirmAgm { get; set; }

    public decimal? SmkPrecoCustoDireto { get; set; }

    public string? SmkIndCoAss { get; set; }

    public string? SmkIndMarcMult { get; set; }

    public string? SmkIndOpme { get; set; }

    public string? SmkIndPacoteMatmed { get; set; }

    public int? SmkSusTetoBpa { get; set; }

    public string? SmkIndExibResProv { get; set; }

    public string? SmkSusBpaCobranca { get; set; }

    public string? SmkTissTecnica { get; set; }

    public string? SmkUnimedBhGp { get; set; }

    public string? SmkIndAvisoResult { get; set; }

    public string? SmkCihaRegra { get; set; }

    public string? SmkIndGeraLaudo { get; set; }

    public string SmkIndPendDefault { get; set; } = null!;

    public int? SmkIdadeMinDias { get; set; }

    public string? SmkIndLabQuebraPag { get; set; }

    public int? SmkCrgTempoPadrao { get; set; }

    public string? SmkIndAcrescimoSap { get; set; }

    public string? SmkIndClinkLibAuto { get; set; }

    public string? SmkAlvDescricao { get; set; }

    public string? SmkCrgComplementar { get; set; }

    public string? SmkIndPepResumo { get; set; }

    public int? SmkPepResumoDscCod { get; set; }

    public short? SmkPepResumoAtrNum { get; set; }

    public string? SmkApacTipoPeriodo { get; set; }

    public string? SmkIndWebLaudoAgd { get; set; }

    public string? SmkIctTipoDef { get; set; }

    public string? SmkIctTitulo { get; set; }

    public string? SmkIctCitoColoracao { get; set; }

    public string? SmkIctCitoLamina { get; set; }

    public string? SmkGihEdlDefault { get; set; }

    public string? SmkIndAmostra { get; set; }

    public string? SmkApacCsf { get; set; }

    public string? SmkApacSrv { get; set; }

    public string? SmkIndListaRegClinGeral { get; set; }

    public string? SmkB2bImportaCrlf { get; set; }

    public string? SmkIndGenerico { get; set; }

    public string? SmkGenericoTipo { get; set; }

    public string? SmkGenericoCod { get; set; }

    public string? SmkIndFratura { get; set; }

    public string? SmkIndVacina { get; set; }

    public string? SmkUti12Cod { get; set; }

    public int? SmkPrazo { get; set; }

    public int? SmkIdadeMaxDias { get; set; }

    public string? SmkIndSusAihExibeDoc { get; set; }

    public string? SmkInstAgdPopup { get; set; }

    public DateTime? SmkInstAgdPopupPrazo { get; set; }

    public string? SmkIndBloqLibRes { get; set; }

    public string? SmkCodTuss { get; set; }

    public string? SmkIndExibePcmso { get; set; }

    public string? SmkIndLaudoSemOs { get; set; }

    public string? SmkIndMsgRetPend { get; set; }

    public string? SmkIndPrintResProv { get; set; }

    public string? SmkIndPsvExeFromSolic { get; set; }

    public string? SmkIndReducPreco { get; set; }

    public string? SmkIndRefPrazo { get; set; }

    public string? SmkIndResult03Comb { get; set; }

    public string? SmkInstOperador { get; set; }

    public string? SmkSoValidAdm { get; set; }

    public string? SmkSusExpSaudeMov { get; set; }

    public string? SmkSusGlaucomaLinha { get; set; }

    public string? SmkUnimedBhGpV3 { get; set; }

    public int? SmkVncVId { get; set; }

    public string? SmkIndAgdMailFinal { get; set; }

    public string? SmkIndCheckPlanoTerap { get; set; }

    public string? SmkAcaoQuestPend { get; set; }

    public string? SmkIndBloqOsFat { get; set; }

    public string? SmkIndRefreshApac { get; set; }

    public string? SmkVdfSmkTipo { get; set; }

    public string? SmkVdfSmkCod { get; set; }

    public string? SmkCfoCod { get; set; }

    public int? SmkCvitaTipoExameId { get; set; }

    public string? SmkSusTesteCompatProc { get; set; }

    public string? SmkAtvCod { get; set; }

    public string? SmkApacSapTipo { get; set; }

    public string? SmkInstOpeIniPopup { get; set; }

    public string? SmkInstOpeAgdPopup { get; set; }

    public int? SmkPsvAuxDefault { get; set; }

    public int? SmkPsvAgdBase { get; set; }

    public string? SmkAtualizaVa { get; set; }

    public string? SmkIntern { get; set; }

    public string? SmkIndTercViaWs { get; set; }

    public string? SmkInstRd { get; set; }

    public string? SmkESocial { get; set; }

    public string? SmkIndSusEquipe { get; set; }

    public string? SmkIndSusCnes { get; set; }

    /// <summary>
    /// Nothing in this class refreshes this timestamp when other properties change.
    /// </summary>
    public DateTime? SmkDthrAlter { get; set; }

    public DateTime? SmkDthrEnvioBoaconsulta { get; set; }

    public string? SmkIndColDom { get; set; }

    public string? SmkIndBoaconsulta { get; set; }

    public string? SmkCsparGatilho { get; set; }

    public string? SmkIndTeleconsulta { get; set; }

    public string? SmkIndBoaconsultaWl { get; set; }

    public string? SmkIndBcsTabPadVld { get; set; }

    public DateTime? SmkDatAtuTabPad { get; set; }

    /// <summary>
    /// The Bcs weight and height bounds are independent decimals; Min is not checked against Max,
    /// so 80 and 50 are accepted as a pair.
    /// </summary>
    public decimal? SmkBcsPesoMin { get; set; }

    public decimal? SmkBcsPesoMax { get; set; }

    public decimal? SmkBcsAlturaMin { get; set; }

    public decimal? SmkBcsAlturaMax { get; set; }

    public string? SmkExpRtf { get; set; }

    public string? SmkCapta { get; set; }

    public string? SmkSusProcSemCbo { get; set; }

    public string? SmkSusProcSemCid { get; set; }

    public string? SmkBcsIndAgendavel { get; set; }

    public string? SmkBcsIndAplicVac { get; set; }

    public string? SmkIndTox { get; set; }

    public int? SmkCsmkCod { get; set; }

    /// <summary>
    /// Collections start as empty List&lt;T&gt;, so a new entity can be added to without a null
    /// check; the setters are public, though, so a caller may replace a list with another
    /// collection or with null.
    /// </summary>
    public virtual ICollection<Agm> Agms { get; set; } = new List<Agm>();

    /// <summary>
    /// InverseSmk1, InverseSmk2 and InverseSmkNavigation hold other Smk instances; nothing here
    /// keeps them consistent with the Smk1, Smk2 or SmkNavigation properties of those instances.
    /// </summary>
    public virtual ICollection<Smk> InverseSmk1 { get; set; } = new List<Smk>();

    public virtual ICollection<Smk> InverseSmk2 { get; set; } = new List<Smk>();

    public virtual ICollection<Smk> InverseSmkNavigation { get; set; } = new List<Smk>();

    public virtual ICollection<Loc> Locs { get; set; } = new List<Loc>();

    public virtual ICollection<Psv> Psvs { get; set; } = new List<Psv>();

    public virtual ICollection<Rcl> Rcls { get; set; } = new List<Rcl>();

    /// <summary>
    /// Single self-references; nothing prevents one from pointing back at the same instance or
    /// forming a cycle, so code walking these links has to stop on revisit.
    /// </summary>
    public virtual Smk? Smk1 { get; set; }

    public virtual Smk? Smk2 { get; set; }

    /// <summary>
    /// Two separate Smm collections; they are independent lists, and nothing here stops the same
    /// Smm from appearing in both.
    /// </summary>
    public virtual ICollection<Smm> SmmSmkNavigations { get; set; } = new List<Smm>();

    public virtual ICollection<Smm> SmmSmks { get; set; } = new List<Smm>();

    public virtual Smk? SmkNavigation { get; set; }

    public virtual Psv? SmkPsvExeDefaultNavigation { get; set; }

    public virtual Str? SmkStrNavigation { get; set; }
    /// <summary>
    /// The properties from here on have no initializers: non-nullable strings such as SmkCnvCod
    /// start null despite lacking ?, while SmkExsCod and SmkOsmHsp start at 0.
    /// </summary>
    public int? SmkOsmNum { get; set; }
    public short? SmkOsmSerie { get; set; }
    public string SmkCnvCod { get; set; }
    public decimal SmkExsCod { get; set; }
    public int? SmkExsPpcCod { get; set; }
    /// <summary>
    /// SmkCodAmb, SmkCodAmb2 and SmkCodAmb3 are parallel slots, as are the SiaSus and SihSus
    /// triples; nothing orders, fills or deduplicates them, so the same code may sit in several
    /// slots.
    /// </summary>
    public string SmkCodAmb { get; set; }
    public string SmkCodAmb2 { get; set; }
    public string SmkCodAmb3 { get; set; }
    public string SmkCodSiaSus { get; set; }
    public string SmkCodSiaSus2 { get; set; }
    public string SmkCodSiaSus3 { get; set; }
    public string SmkCodSihSus { get; set; }
    public string SmkCodSihSus2 { get; set; }
    public string SmkCodSihSus3 { get; set; }
    public string SmkCodPro { get; set; }
    public int? SmkCodFabr { get; set; }
    /// <summary>
    /// Plain strings, not linked to SmkNavigation, Smk1 or Smk2 by anything in this class.
    /// </summary>
    public string SmkSmk { get; set; }
    public string SmkSmkTipo { get; set; }
    public string SmkOsmOri { get; set; }
    public int? DenteSu { get; set; }
    public int? ArcadaCod { get; set; }
    public int? HemiarcoHa { get; set; }
    public int? SextanteSt { get; set; }
    public string SmkExibLs { get; set; }
    public string QuadranteSq { get; set; }
    /// <summary>
    /// sbyte? holds -128..127, and an unchecked cast from int wraps, so (sbyte)200 becomes -56.
    /// </summary>
    public sbyte? FaceSf { get; set; }
    public string RaizMesial { get; set; }
    public string RaizPalatinaLingual { get; set; }
    public string RaizDistal { get; set; }
    public int? QuantArcadaAr { get; set; }
    public int? QuantDenteDe { get; set; }
    public int? QuantRaizRa { get; set; }
    /// <summary>
    /// Non-nullable, unlike SmkOsmSerie and SmkOsmNum, so it reads 0 until assigned.
    /// </summary>
    public short SmkOsmHsp { get; set; }
}
