/*
 * Holds one Smm record as a plain property bag, with no behaviour of its own: scalar fields
 * prefixed Smm, followed by navigation properties to Rcl, Osm, Smk, Usr, Psv, Cnv, Loc, Pac and
 * Str. Non-nullable value types start at zero on a new instance. Required strings are set to null!
 * to quiet the compiler, and nullable members stay null until a value is given. Reference
 * navigations are virtual, so a derived type can override their getters. Both collections start as
 * empty lists, so callers can enumerate or add Rcl items without a null check.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class Smm
{
    /// <summary>
    /// SmmOsmSerie is a short, while SmmOsm and SmmNum are int. A new instance holds zero in all
    /// three until they are assigned.
    /// </summary>
    public short SmmOsmSerie { get; set; }

    public int SmmOsm { get; set; }

    public int SmmNum { get; set; }

    public string? SmmTpcod { get; set; }

    public string? SmmCod { get; set; }

    /// <summary>
    /// SmmQt and SmmVlch are decimal, but SmmVlr below is double. Mixing them in arithmetic needs
    /// an explicit cast. The double side also carries binary rounding: for example, 0.1 + 0.2 as
    /// double gives 0.30000000000000004, not 0.3.
    /// </summary>
    public decimal SmmQt { get; set; }

    /// <summary>
    /// SmmExec, SmmSfat and SmmStr are declared non-nullable but start as null!. That only silences
    /// the compiler, so a new Smm still reads null from each of them until a value is set.
    /// </summary>
    public string SmmExec { get; set; } = null!;

    public string SmmSfat { get; set; } = null!;

    /// <summary>
    /// SmmFatSerie is short? and SmmFat is int?. Either can be null without the other, so code that
    /// reads the pair has to test both.
    /// </summary>
    public short? SmmFatSerie { get; set; }

    public int? SmmFat { get; set; }

    public string? SmmRep { get; set; }

    public string SmmStr { get; set; } = null!;

    /// <summary>
    /// SmmMed is a non-nullable int, but SmmMedNavigation further down is Psv?. A number here
    /// therefore does not guarantee that the navigation holds an object.
    /// </summary>
    public int SmmMed { get; set; }

    public decimal SmmVlch { get; set; }

    /// <summary>
    /// Amounts stored as double cannot be compared for exact equality with computed sums without
    /// the risk of tiny differences.
    /// </summary>
    public double SmmVlr { get; set; }

    public double? SmmRx { get; set; }

    public int? SmmAux { get; set; }

    public string? SmmViaAcesso { get; set; }

    public short? SmmFteSerie { get; set; }

    public int? SmmFteNum { get; set; }

    /// <summary>
    /// DateTime? values such as this one hold no time zone in their type, and their Kind depends on
    /// how each value was created.
    /// </summary>
    public DateTime? SmmDthrExec { get; set; }

    public int? SmmNumPai { get; set; }

    public decimal? SmmLacNum { get; set; }

    public int? SmmPacReg { get; set; }

    public short? SmmHspNum { get; set; }

    public int? SmmCthNum { get; set; }

    public string? SmmCnvCod { get; set; }

    public string? SmmAmoCod { get; set; }

    public string? SmmObsAmostra { get; set; }

    public string? SmmSenha { get; set; }

    public string? SmmIndUrg { get; set; }

    /// <summary>
    /// The Serie fields mix types. This one, SmmMteSerie, SmmSmaSerie, SmmRpiSerie and SmmEplSerie
    /// are int?, while SmmFatSerie, SmmFteSerie, SmmCmlFatSerie, SmmRciSerie and SmmPOsmSerie are
    /// short?. Moving an int into a short needs a cast, and values above 32767 wrap, or throw in a
    /// checked context.
    /// </summary>
    public int? SmmMnsSerie { get; set; }

    public int? SmmMnsNum { get; set; }

    public decimal? SmmHonSeq { get; set; }

    public string? SmmHoraEsp { get; set; }

    public string? SmmEsp { get; set; }

    public string? SmmPaiSmkTipo { get; set; }

    public string? SmmPaiSmkCod { get; set; }

    public string? SmmYymm { get; set; }

    public DateTime? SmmDthrPend { get; set; }

    public string? SmmTipoFatura { get; set; }

    public string? SmmPreCcv { get; set; }

    public string? SmmPacote { get; set; }

    public DateTime? SmmDthrColeta { get; set; }

    public string? SmmUsrLoginLanc { get; set; }

    public DateTime? SmmDthrLanc { get; set; }

    public DateTime? SmmDthrAlter { get; set; }

    public int? SmmMteSerie { get; set; }

    public int? SmmMteSeq { get; set; }

    public double? SmmAjusteVlr { get; set; }

    public int? SmmMogCodAjuste { get; set; }

    public double? SmmPrecoCusto { get; set; }

    public string? SmmSenhaAtendente { get; set; }

    public DateTime? SmmSenhaDthrLib { get; set; }

    public int? SmmSmaSerie { get; set; }

    public int? SmmSmaNum { get; set; }

    public int? SmmIsmSeq { get; set; }

    public string? SmmMotivoCancela { get; set; }

    public DateTime? SmmDtResult { get; set; }

    public string? SmmUsrLoginColeta { get; set; }

    public string? SmmLtaCod { get; set; }

    public string? SmmObsPend { get; set; }

    public string? SmmCtleCnv { get; set; }

    public string? SmmNoRecalc { get; set; }

    public double? SmmAjusteEstorno { get; set; }

    public double? SmmVlrEstorno { get; set; }

    public double? SmmVlrCopartic { get; set; }

    public double? SmmVlrDesconto { get; set; }

    public string? SmmCodAmostra { get; set; }

    public string? SmmCodExterno { get; set; }

    public int? SmmSeqAmostra { get; set; }

    public DateTime? SmmSenhaDthrValid { get; set; }

    public short? SmmCmlFatSerie { get; set; }

    public int? SmmCmlFatNum { get; set; }

    public double? SmmCmlVlr { get; set; }

    public string? SmmIndAnexo { get; set; }

    public decimal? SmmPscNum { get; set; }

    public decimal? SmmCustoOper { get; set; }

    public decimal? SmmVlFilme { get; set; }

    public decimal? SmmVlCustoOper { get; set; }

    public double? SmmDescConv { get; set; }

    public string? SmmEtiCodAmostra { get; set; }

    public decimal? SmmCmlQt { get; set; }

    public int? SmmSusNfNum { get; set; }

    public string? SmmMreq1 { get; set; }

    public string? SmmMreq2 { get; set; }

    public string? SmmMreq3 { get; set; }

    public string? SmmIndExportZero { get; set; }

    public string? SmmIndResultParcial { get; set; }

    public string? SmmDocnumAut { get; set; }

    public string? SmmCodautAut { get; set; }

    public string? SmmCodmsgAut { get; set; }

    public string? SmmAuditoStatus { get; set; }

    public DateTime? SmmAuditoDthr { get; set; }

    public string? SmmAuditoUsrLogin { get; set; }

    public string? SmmAuditoObs { get; set; }

    /// <summary>
    /// SmmQtFrac is an optional decimal next to the required SmmQt, and nothing in this class keeps
    /// the two in step.
    /// </summary>
    public decimal? SmmQtFrac { get; set; }

    public string? SmmSusNfCnpj { get; set; }

    public string? SmmTabCod { get; set; }

    public string? SmmSusProcEsp { get; set; }

    public string? SmmCancMotTipo { get; set; }

    public string? SmmCancMotCod { get; set; }

    public decimal? SmmPercReduc { get; set; }

    /// <summary>
    /// SmmPreCcvBk and SmmTabCodBk have the same types as SmmPreCcv and SmmTabCod. Nothing here
    /// copies values between them, so code that expects them to match has to set them itself.
    /// </summary>
    public string? SmmPreCcvBk { get; set; }

    public string? SmmTabCodBk { get; set; }

    public string? SmmTissTecnica { get; set; }

    public int? SmmOrdemAih { get; set; }

    public short? SmmRciSerie { get; set; }

    public int? SmmRciNum { get; set; }

    public string? SmmEciFuncao { get; set; }

    public string? SmmSusNfCnpjFabric { get; set; }

    public string? SmmSusNfSerie { get; set; }

    public string? SmmSusNfLote { get; set; }

    public string? SmmSusRegAnvisa { get; set; }

    public string? SmmCtleCnvHi { get; set; }

    /// <summary>
    /// SmmPOsmSerie, SmmPOsmNum and SmmPSmmNum use the same types as SmmOsmSerie, SmmOsm and SmmNum
    /// (short, int, int), but nullable. Values from another Smm's fields fit with no conversion,
    /// and null marks that none was given.
    /// </summary>
    public short? SmmPOsmSerie { get; set; }

    public int? SmmPOsmNum { get; set; }

    public int? SmmPSmmNum { get; set; }

    public string? SmmTissIndGuiaItem { get; set; }

    public string? SmmTissOdontoDente { get; set; }

    public string? SmmTissOdontoRegiao { get; set; }

    public string? SmmTissOdontoFace { get; set; }

    public int? SmmGrSesId { get; set; }

    public decimal? SmmPercReducVlrBase { get; set; }

    public string? SmmIndPrt { get; set; }

    public string? SmmRecipienteLsf { get; set; }

    public int? SmmRpiSerie { get; set; }

    public int? SmmRpiNum { get; set; }

    public decimal? SmmSmkPrecoCusto { get; set; }

    public string? SmmEtqLoteB2b { get; set; }

    public string? SmmTissStatAut { get; set; }

    public int? SmmTissMdl { get; set; }

    public string? SmmLibCc { get; set; }

    public string? SmmCodAmostraIni { get; set; }

    public string? SmmIndRateio { get; set; }

    public decimal? SmmProCod { get; set; }

    public int? SmmCceNum { get; set; }

    public int? SmmLipId { get; set; }

    public int? SmmGmrCod { get; set; }

    public string? SmmSoIndAproveita { get; set; }

    public int? SmmTamSubconta { get; set; }

    public string? SmmVacLocalApl { get; set; }

    public string? SmmVacViaApl { get; set; }

    public string? SmmVacUsrApl { get; set; }

    public int? SmmEpcId { get; set; }

    public string? SmmHemoReimpSesi { get; set; }

    public string? SmmLotNum { get; set; }

    public string? SmmSeimiVacina { get; set; }

    public DateTime? SmmVacDthrLanc { get; set; }

    public string? SmmVacUsrLanc { get; set; }

    public int? SmmVcnDose { get; set; }

    public string? SmmSenhaFinal { get; set; }

    public string? SmmLocCod { get; set; }

    public string? SmmIndSubPacote { get; set; }

    public int? SmmDseId { get; set; }

    public decimal? SmmVlrSemReduc { get; set; }

    public string? SmmIndClick { get; set; }

    public int? SmmEplSerie { get; set; }

    public int? SmmEplNum { get; set; }

    public string? SmmTissGuiaOperadora { get; set; }

    public DateTime? SmmDthrExp { get; set; }

    public string? SmmSusVinculo { get; set; }

    public int? SmmIpasgoAto { get; set; }

    public string? SmmToken { get; set; }

    public int? SmmCodJustificativa { get; set; }

    public string? SmmStatusConfirmacao { get; set; }

    public int? SmmFuncaoIpasgo { get; set; }

    public string? SmmAssistPediatraIpasgo { get; set; }

    public int? SmmSequencial { get; set; }

    public int? SmmSequencialAutorizado { get; set; }

    public string? SmmGuiaPai { get; set; }

    public string? SmmIndExporta { get; set; }

    public int? SmmExsItemId { get; set; }

    public string? SmmMotTipoCancelRpi { get; set; }

    public string? SmmMotCodCancelRpi { get; set; }

    public string? SmmObsCancelRpi { get; set; }

    public string? SmmIdIntegra { get; set; }

    public DateTime? SmmDthrRefExpTiss { get; set; }

    public string? SmmPreCcvAut { get; set; }

    public double? SmmVlrHoraEsp { get; set; }

    public string? SmmConsolidouNaNfs { get; set; }

    public DateTime? SmmDthrXmlFatura { get; set; }

    public string? SmmLoteB2bFleury { get; set; }

    public string? SmmIdPleres { get; set; }

    public string? SmmTipResult { get; set; }

    public string? SmmExportFat { get; set; }

    public string? SmmIdGuiaMaida { get; set; }

    public string? SmmStatusB2bIntegracao { get; set; }

    public string? SmmIndNumGuiaManual { get; set; }

    public decimal? SmmDescProg { get; set; }

    public string? SmmExameCodExtTexto { get; set; }

    /// <summary>
    /// RclSmmNavigations and RclSmms are two separate lists of Rcl, and adding an item to one does
    /// not put it in the other.
    /// </summary>
    public virtual ICollection<Rcl> RclSmmNavigations { get; set; } = new List<Rcl>();

    public virtual ICollection<Rcl> RclSmms { get; set; } = new List<Rcl>();

    /// <summary>
    /// Osm is non-nullable but initialized with null!, so it reads null on a new instance until it
    /// is assigned or loaded.
    /// </summary>
    public virtual Osm Osm { get; set; } = null!;

    /// <summary>
    /// Smk and SmkNavigation are two independent Smk? references, and setting one leaves the other
    /// unchanged.
    /// </summary>
    public virtual Smk? Smk { get; set; }

    public virtual Smk? SmkNavigation { get; set; }

    /// <summary>
    /// Four Usr? navigations are declared: this one, SmmRepNavigation, SmmUsrLoginLancNavigation
    /// and SmmVacUsrLancNavigation. Each is named after a string? field here: SmmAuditoUsrLogin,
    /// SmmRep, SmmUsrLoginLanc and SmmVacUsrLanc. SmmUsrLoginColeta and SmmVacUsrApl have no
    /// navigation of the same name.
    /// </summary>
    public virtual Usr? SmmAuditoUsrLoginNavigation { get; set; }

    public virtual Psv? SmmAuxNavigation { get; set; }

    public virtual Cnv? SmmCnvCodNavigation { get; set; }

    public virtual Loc? SmmLocCodNavigation { get; set; }

    public virtual Psv? SmmMedNavigation { get; set; }

    public virtual Pac? SmmPacRegNavigation { get; set; }

    public virtual Usr? SmmRepNavigation { get; set; }

    /// <summary>
    /// Osm and this are the only non-nullable navigations in the class, matching the non-nullable
    /// SmmStr. Like Osm, it still holds null until it is set.
    /// </summary>
    public virtual Str SmmStrNavigation { get; set; } = null!;

    public virtual Usr? SmmUsrLoginLancNavigation { get; set; }

    public virtual Usr? SmmVacUsrLancNavigation { get; set; }
    /// <summary>
    /// SmmDthrPvrs and SmmCodDoc come after the navigations. SmmCodDoc is a non-nullable string
    /// with no initializer, so a new Smm holds null here until it is assigned.
    /// </summary>
    public DateTime? SmmDthrPvrs { get; set; }
    public string SmmCodDoc { get; set; }
}
