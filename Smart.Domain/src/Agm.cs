/*
 * Holds one appointment row as a large set of settable properties with no logic. The non-nullable
 * keys AgmMed, AgmLoc and AgmPac have required navigations, while nullable keys have optional
 * ones. The properties added after Smk drop the nullable annotation used above them.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Appointment of a patient with a professional at a location (table AGM).
/// </summary>
public partial class Agm
{
    /// <summary>
    /// AgmMed, AgmLoc, AgmHini and AgmExt are the only non-nullable fields before AgmPac; an unset
    /// AgmHini reads as DateTime.MinValue.
    /// </summary>
    public int AgmMed { get; set; }

    public string AgmLoc { get; set; } = null!;

    public DateTime AgmHini { get; set; }

    /// <summary>
    /// Declared string with null!, so a new instance holds null here until the value is set,
    /// despite the non-nullable type.
    /// </summary>
    public string AgmExt { get; set; } = null!;

    public DateTime? AgmAceiteTermoData { get; set; }

    public DateTime? AgmAceiteTermoDataSala { get; set; }

    public string? AgmAceiteTermoIp { get; set; }

    public string? AgmAceiteTermoIpSala { get; set; }

    public string? AgmAdpCod { get; set; }

    public string? AgmAdpTipo { get; set; }

    public int? AgmAgmPrxId { get; set; }

    public int? AgmAgmQstId { get; set; }

    public int? AgmApgCod { get; set; }

    public decimal? AgmApqCod { get; set; }

    public decimal? AgmApqQstCod { get; set; }

    public int? AgmAsvId { get; set; }

    public string? AgmAtend { get; set; }

    public int? AgmAux { get; set; }

    public decimal? AgmBaiCdeCod { get; set; }

    public decimal? AgmBaiCod { get; set; }

    public string? AgmBcsIndConsulta { get; set; }

    public string? AgmBcsPlataforma { get; set; }

    public string? AgmBcsPlataformaSistOpe { get; set; }

    public decimal? AgmBcsPreAgmProt { get; set; }

    public string? AgmBcsSmkCodTaxa { get; set; }

    public string? AgmBcsSmkTipoTaxa { get; set; }

    public decimal? AgmBcsVlrTxColeta { get; set; }

    public string? AgmBloqObs { get; set; }

    public DateTime? AgmBlqDthrIni { get; set; }

    public int? AgmBlqPsvCod { get; set; }

    /// <summary>
    /// The AgmCanc... group is all nullable; AgmCancUsrLogin is the only one of them with a
    /// navigation, AgmCancUsrLoginNavigation typed Usr?.
    /// </summary>
    public DateTime? AgmCancDthr { get; set; }

    public int? AgmCancGrSesId { get; set; }

    public string? AgmCancMaquina { get; set; }

    public string? AgmCancMotCod { get; set; }

    public string? AgmCancMotTipo { get; set; }

    public string? AgmCancObs { get; set; }

    public string? AgmCancProc { get; set; }

    public int? AgmCancProtocoloId { get; set; }

    public string? AgmCancUsrLogin { get; set; }

    public int? AgmCapNum { get; set; }

    public string? AgmCep { get; set; }

    public string? AgmCirIndUti { get; set; }

    public decimal? AgmCirQtBolsaSangue { get; set; }

    public string? AgmCirTipoBolsa { get; set; }

    public string? AgmCnvCod { get; set; }

    public string? AgmCodBoaconsulta { get; set; }

    public string? AgmCodExterno { get; set; }

    public int? AgmCodigoAgrupador { get; set; }

    public string? AgmColetaDomiciliarEndereco { get; set; }

    public DateTime? AgmConfFDthr { get; set; }

    public string? AgmConfFMoc { get; set; }

    public string? AgmConfFObs { get; set; }

    public string? AgmConfFUsr { get; set; }

    /// <summary>
    /// AgmConfirm... has a DateTime? and four strings, and AgmConfF... has a DateTime? and three;
    /// only AgmConfirmUsr has a Usr navigation.
    /// </summary>
    public DateTime? AgmConfirmDthr { get; set; }

    public string? AgmConfirmMoc { get; set; }

    public string? AgmConfirmObs { get; set; }

    public string? AgmConfirmStat { get; set; }

    public string? AgmConfirmUsr { get; set; }

    public string? AgmContatoDiaPref { get; set; }

    public string? AgmContatoHorFim { get; set; }

    public string? AgmContatoHorIni { get; set; }

    public string? AgmCtf { get; set; }

    public DateTime? AgmDtUltConsulRestr { get; set; }

    public DateTime? AgmDthrGrupo { get; set; }

    /// <summary>
    /// AgmDthrReg, AgmDtmrc and AgmDtmrcDigit are nullable DateTime values; their IndVerao and Utc
    /// strings are separate text fields, so nothing here converts or checks them against each
    /// other.
    /// </summary>
    public DateTime? AgmDthrReg { get; set; }

    public string? AgmDthrRegIndVerao { get; set; }

    public string? AgmDthrRegUtc { get; set; }

    public DateTime? AgmDtmrc { get; set; }

    public DateTime? AgmDtmrcDigit { get; set; }

    public DateTime? AgmEmailDthr { get; set; }

    public DateTime? AgmEmailDthrAsv { get; set; }

    public string? AgmEmailUsrLogin { get; set; }

    public string? AgmEspCod { get; set; }

    public DateTime? AgmFleDthrChegada { get; set; }

    public string? AgmFleStrCod { get; set; }

    public int? AgmGrSesId { get; set; }

    public string? AgmGradeBloq { get; set; }

    public string? AgmGradeCanc { get; set; }

    public string? AgmGradeMarc { get; set; }

    public DateTime? AgmHfim { get; set; }

    public decimal? AgmHonSeq { get; set; }

    public int? AgmId { get; set; }

    /// <summary>
    /// The AgmInd... flags are strings, not bool, so the type accepts any text and their meaning
    /// comes from the code that reads them.
    /// </summary>
    public string? AgmIndAceiteTermo { get; set; }

    public string? AgmIndAceiteTermoSala { get; set; }

    public string? AgmIndChegada { get; set; }

    public string? AgmIndCompromisso { get; set; }

    public string? AgmIndDocValid { get; set; }

    public string? AgmIndEnvioAol { get; set; }

    public string? AgmIndOlho { get; set; }

    public string? AgmIndOpme { get; set; }

    public string? AgmIndSms { get; set; }

    public string? AgmIndTeleconsulta { get; set; }

    public string? AgmIndUrg { get; set; }

    public string? AgmIndVerao { get; set; }

    public string? AgmIndVeraoDigit { get; set; }

    public string? AgmMaquina { get; set; }

    public int? AgmMedPref { get; set; }

    /// <summary>
    /// AgmNum is decimal?, while AgmOsmNum is int? and AgmOsmSerie short?, the same number types
    /// that Amg and Apl use for their OsmNum and OsmSerie fields.
    /// </summary>
    public decimal? AgmNum { get; set; }

    public string? AgmObs { get; set; }

    public string? AgmObsClinica { get; set; }

    public int? AgmOrpNum { get; set; }

    public int? AgmOsmNum { get; set; }

    public short? AgmOsmSerie { get; set; }

    /// <summary>
    /// Non-nullable int with a required AgmPacNavigation, so an unset value reads as 0.
    /// </summary>
    public int AgmPac { get; set; }

    public string? AgmPacNome { get; set; }

    public int? AgmPayloadId { get; set; }

    public string? AgmPln { get; set; }

    public string? AgmProc { get; set; }

    public int? AgmProtocoloServ { get; set; }

    /// <summary>
    /// AgmPsvSolic has no navigation property, while AgmPsvSolic2 and AgmPsvSolic3 have Psv?
    /// navigations.
    /// </summary>
    public int? AgmPsvSolic { get; set; }

    public int? AgmPsvSolic2 { get; set; }

    public int? AgmPsvSolic3 { get; set; }

    public DateTime? AgmQuimioLibDthr { get; set; }

    public string? AgmQuimioLibStat { get; set; }

    public string? AgmQuimioLibUsr { get; set; }

    public string? AgmQuimioObs { get; set; }

    public int? AgmRec { get; set; }

    public decimal? AgmReservaProt { get; set; }

    public int? AgmSerieAgrupador { get; set; }

    public string? AgmSmk { get; set; }

    public int? AgmSmmNum { get; set; }

    public string? AgmStat { get; set; }

    public string? AgmStatDomiciliar { get; set; }

    public string? AgmStatusRevisao { get; set; }

    public string? AgmStrCod { get; set; }

    public DateTime? AgmTokenDthr { get; set; }

    public string? AgmTpsmk { get; set; }

    public string? AgmTrakPassagem { get; set; }

    public decimal? AgmTxServDomiciliar { get; set; }

    public string? AgmUsrExterno { get; set; }

    public string? AgmUsrLogin { get; set; }

    public string? AgmUsuarioValidador { get; set; }

    public string? AgmUtc { get; set; }

    public string? AgmUtcDigit { get; set; }

    public string? AgmUtcIso { get; set; }

    public decimal? AgmValor { get; set; }

    public int? AgmEmpCodPrj { get; set; }

    /// <summary>
    /// The navigations marked null! belong to non-nullable keys, and the rest are nullable, so code
    /// must check those before use.
    /// </summary>
    public virtual Psv? AgmAuxNavigation { get; set; }

    public virtual Usr? AgmCancUsrLoginNavigation { get; set; }

    public virtual Cnv? AgmCnvCodNavigation { get; set; }

    public virtual Usr? AgmConfirmUsrNavigation { get; set; }

    public virtual Loc AgmLocNavigation { get; set; } = null!;

    public virtual Psv AgmMedNavigation { get; set; } = null!;

    public virtual Pac AgmPacNavigation { get; set; } = null!;

    public virtual Psv? AgmPsvSolic2Navigation { get; set; }

    public virtual Psv? AgmPsvSolic3Navigation { get; set; }

    public virtual Str? AgmStrCodNavigation { get; set; }

    public virtual Usr? AgmUsrLoginNavigation { get; set; }

    /// <summary>
    /// Nullable like most navigations here, but unlike them it is not named after a key field.
    /// </summary>
    public virtual Smk? Smk { get; set; }
    /// <summary>
    /// From here on the properties lack the ? annotation; the strings have no initializer and hold
    /// null until assigned.
    /// </summary>
    public string Agm_cod { get; set; }
    public DateTime? AgmDthr { get; set; }
    public string AgmAgeNumero { get; set; }
    public string AgmUsrIns { get; set; }
    public string Agm_etp { get; set; }
    public string AgmCrtId { get; set; }
    /// <summary>
    /// AgmDthrIni and AgmDthrFim are non-nullable DateTime, so an unset instance reports
    /// DateTime.MinValue for both, while AgmDthrConfirmada, AgmDthrChegada and AgmDthrAtend stay
    /// null.
    /// </summary>
    public DateTime AgmDthrIni { get; set; }
    public DateTime AgmDthrFim { get; set; }
    public DateTime? AgmDthrConfirmada { get; set; }
    public DateTime? AgmDthrChegada { get; set; }
    public DateTime? AgmDthrAtend { get; set; }
    public int? AgmCenagPacFle { get; set; }
    public string AgmReg { get; set; }
    /// <summary>
    /// AgmPacReg is an int? separate from the non-nullable AgmPac; nothing here keeps the two in
    /// step.
    /// </summary>
    public int? AgmPacReg { get; set; }
    public string PlanoCod { get; set; }
    public string AgmMatriculaFle { get; set; }
}
