/*
 * Holds one Rcl row as a flat set of settable properties with no logic of its own. The first four
 * members, RclPac, RclTpcod, RclCod and RclDthr, have the same types as the matching Rcl-prefixed
 * members of Rcd, RclRet and Rda. A row of those classes can therefore name its Rcl by copying
 * these four values. Navigation properties near the end hold related objects next to the scalar
 * values they mirror. Nothing here keeps the two in step, so a caller that changes one must change
 * the other.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class Rcl
{
    /// <summary>
    /// A non-null int that reads 0 on a new Rcl. RclTpcod and RclCod use null! and read null until
    /// assigned, so set all four before comparing against Rcd or RclRet rows.
    /// </summary>
    public int RclPac { get; set; }

    public string RclTpcod { get; set; } = null!;

    public string RclCod { get; set; } = null!;

    public DateTime RclDthr { get; set; }

    /// <summary>
    /// A short? series paired with the int? number RclOsm, the same types as Rci's RciOsmSerie and
    /// RciOsmNum. The trio RclPOsmSerie, RclPOsm and RclPSmm repeats this layout.
    /// </summary>
    public short? RclOsmSerie { get; set; }

    public int? RclOsm { get; set; }

    public int? RclSmm { get; set; }

    public int RclMed { get; set; }

    public string? RclTxt { get; set; }

    public short? RclApm { get; set; }

    public string? RclStat { get; set; }

    public short? RclFteSerie { get; set; }

    public int? RclFteNum { get; set; }

    public string? RclResult { get; set; }

    public short? RclHsp { get; set; }

    public string? RclVlrResult { get; set; }

    public string? RclAmoCod { get; set; }

    public string? RclObsAmostra { get; set; }

    public string? RclUsrLogin { get; set; }

    /// <summary>
    /// Stored as float?, so values keep about seven significant digits. For example, 70.35 is held
    /// as the nearest float and reads as 70.3499984741211 once widened to double.
    /// </summary>
    public float? RclPeso { get; set; }

    public float? RclAltura { get; set; }

    /// <summary>
    /// A short? holds at most 32767. Nothing here derives it from RclDthr or any other member.
    /// </summary>
    public short? RclIdade { get; set; }

    public string? RclLaudoRtf { get; set; }

    public decimal? RclOrdem { get; set; }

    public DateTime? RclDthrAtual { get; set; }

    public decimal? RclVias { get; set; }

    public string? RclDestaque { get; set; }

    public DateTime? RclDtColeta { get; set; }

    public DateTime? RclDthrLib { get; set; }

    public DateTime? RclDthrImp { get; set; }

    public string? RclUsrLoginLib { get; set; }

    public string? RclConclusao { get; set; }

    public string? RclUsrLoginDigit { get; set; }

    public DateTime? RclDthrDigit { get; set; }

    public string? RclAparelho { get; set; }

    public string? RclAsoAuto { get; set; }

    public string? RclDm5Solic { get; set; }

    public string? RclTxtFigura { get; set; }

    public int? RclAparelhoSeq { get; set; }

    public string? RclLocalAmostra { get; set; }

    public int? RclChaveSapdb { get; set; }

    public DateTime? RclDthrScan { get; set; }

    public string? RclIndCat { get; set; }

    public string? RclIndLibAuto { get; set; }

    public int? RclDscBase { get; set; }

    public string? RclIndAparelho { get; set; }

    public DateTime? RclDthrWeb { get; set; }

    public string? RclAudioRef { get; set; }

    public string? RclAudioConcOd { get; set; }

    public string? RclAudioConcOe { get; set; }

    public decimal? RclVolDiurese { get; set; }

    public int? RclTempoDiurese { get; set; }

    /// <summary>
    /// Separate from RclDthrLib, so setting one leaves the other unchanged.
    /// </summary>
    public DateTime? RclDthrLib1 { get; set; }

    public string? RclCcihIndCultura { get; set; }

    public DateTime? RclDthrEnvioInterface { get; set; }

    public string? RclCcihStrCod { get; set; }

    public string? RclIndAvaliado { get; set; }

    public string? RclUsrLoginLibAuto { get; set; }

    public DateTime? RclDthrViewWeb { get; set; }

    public string? RclIndLab { get; set; }

    public int? RclPsvPrevCoAss { get; set; }

    public DateTime? RclPsvPrevCoAssDtreg { get; set; }

    public string? RclPsvPrevCoAssUsreg { get; set; }

    /// <summary>
    /// First of three RclCdgSerie and RclCdgNum pairs; the other two end in 2 and 3. Each pair is
    /// independent, and any of them may be null.
    /// </summary>
    public int? RclCdgSerie { get; set; }

    public int? RclCdgNum { get; set; }

    public int? RclWavId { get; set; }

    public DateTime? RclDthrCoAss { get; set; }

    /// <summary>
    /// RclDelUsrLogin, RclDelMotivo and RclDelDthr are all nullable and independent. The class does
    /// not require them to be set together, and RclDelLogica below is a separate string.
    /// </summary>
    public string? RclDelUsrLogin { get; set; }

    public string? RclDelMotivo { get; set; }

    public DateTime? RclDelDthr { get; set; }

    public short? RclPOsmSerie { get; set; }

    public int? RclPOsm { get; set; }

    public int? RclPSmm { get; set; }

    public string? RclMamoBiRads { get; set; }

    public string? RclIdAparelho { get; set; }

    public string? RclUsrWeb { get; set; }

    public string? RclIndAss { get; set; }

    public string? RclApIndMaligno { get; set; }

    public string? RclHemoReimpSesi { get; set; }

    public int? RclId { get; set; }

    public string? RclIndLaudoCarestream { get; set; }

    public DateTime? RclFaDtIni { get; set; }

    public DateTime? RclFaDtFim { get; set; }

    public string? RclLocalAmostraCp { get; set; }

    public string? RclSpecimenId { get; set; }

    public DateTime? RclSpecimenDthr { get; set; }

    public DateTime? RclDtlibRemoto { get; set; }

    public string? RclLibRemoto { get; set; }

    public string? RclIniDitado { get; set; }

    public DateTime? RclIniDitadoDthr { get; set; }

    public string? RclIniDitadoUsr { get; set; }

    public int? RclIniDitadoGrSesId { get; set; }

    /// <summary>
    /// Zone data is kept as strings beside the DateTime fields, as RclUtcDigit and RclDthrRegUtc do
    /// for their own times. No member converts a DateTime with them, so RclDthr stays exactly as
    /// assigned.
    /// </summary>
    public string? RclUtc { get; set; }

    public int? RclCdgSerie2 { get; set; }

    public int? RclCdgNum2 { get; set; }

    public int? RclCdgSerie3 { get; set; }

    public int? RclCdgNum3 { get; set; }

    public string? RclHashLaudo { get; set; }

    public int? RclPdeNum { get; set; }

    public DateTime? RclDthrIntegrado { get; set; }

    public int? RclLinfocitos { get; set; }

    public int? RclMedTerc { get; set; }

    public string? RclApIndEspecial { get; set; }

    public string? RclB2bIntegracao { get; set; }

    public int? RclCacheLaudoSerie { get; set; }

    public int? RclCacheLaudoNumero { get; set; }

    public int? RclCodIntegraNexodata { get; set; }

    public DateTime? RclDthrEnvWsErro { get; set; }

    public string? RclEnviadoCspar { get; set; }

    public DateTime? RclDthrEnviadoWs { get; set; }

    public int? RclMskCod { get; set; }

    public string? RclIndComplexidade { get; set; }

    public string? RclCopia { get; set; }

    public string? RclCopiaDesc { get; set; }

    public string? RclCopiaJustif { get; set; }

    public int? RclPacVersao { get; set; }

    public string? RclAguardandoAprovacao { get; set; }

    public string? RclUsrAprovacao { get; set; }

    public DateTime? RclDthrAprovacao { get; set; }

    public string? RclIndVerao { get; set; }

    public string? RclIndProvisorio { get; set; }

    public string? RclUtcIso { get; set; }

    public int? RclPexContador { get; set; }

    public int? RclPsvVersao { get; set; }

    public string? RclIndAgendamentoFuturo { get; set; }

    public string? RclIndExterno { get; set; }

    public string? RclJustifLanc { get; set; }

    public string? RclUtcAprovacao { get; set; }

    public string? RclUtcDigit { get; set; }

    public string? RclIndVeraoDigit { get; set; }

    public DateTime? RclDthrReg { get; set; }

    public string? RclDthrRegUtc { get; set; }

    public string? RclDthrRegIndVerao { get; set; }

    public string? RclJustifRetroativa { get; set; }

    public string? RclIndInterno { get; set; }

    public string? RclBloqueio { get; set; }

    /// <summary>
    /// An int? of the same type as RclRet.RetNum, the type RetCab also uses for CabRetNum.
    /// </summary>
    public int? RclRetNum { get; set; }

    public string? RclIndLiberar { get; set; }

    public DateTime? RclDthrPconnect { get; set; }

    public int? RclOrpNum { get; set; }

    /// <summary>
    /// Record number (cadastro) that the exam line's EXS_CLE_REF and the RclLocal rows point to,
    /// with the client, room and Mst of the record and the room's conditions at the exam.
    /// </summary>
    public int RclCad { get; set; }

    public int RclCli { get; set; }

    public int RclSals { get; set; }

    public int RclMst { get; set; }

    /// <summary>
    /// Decimal? keeps digits exactly, so 23.45 reads back as 23.45, unlike the float? RclPeso and
    /// RclAltura.
    /// </summary>
    public decimal? RclHumd { get; set; }

    public decimal? RclTemp { get; set; }

    public decimal? RclPres { get; set; }

    public string? RclPrecUn { get; set; }

    /// <summary>
    /// Each nullable navigation here sits beside a nullable scalar, and each non-null one beside a
    /// non-null scalar. Examples are RclCcihStrCod with this Str? and RclPac with the Pac below;
    /// keep that match when adding a link.
    /// </summary>
    public virtual Str? RclCcihStrCodNavigation { get; set; }

    /// <summary>
    /// The null! initializer leaves this null on a new object until a Psv is attached. Reading it
    /// before then gives null despite the non-nullable type.
    /// </summary>
    public virtual Psv RclMedNavigation { get; set; } = null!;

    public virtual Pac RclPacNavigation { get; set; } = null!;

    public virtual Psv? RclPsvPrevCoAssNavigation { get; set; }

    public virtual Usr? RclUsrLoginNavigation { get; set; }

    public virtual Smk Smk { get; set; } = null!;

    public virtual Smm? Smm { get; set; }

    /// <summary>
    /// A second Smm? beside Smm. The two can hold different objects, since nothing here ties them
    /// together.
    /// </summary>
    public virtual Smm? SmmNavigation { get; set; }

    /// <summary>
    /// Starts as an empty List, so a new Rcl can be enumerated without a null check unless null is
    /// assigned later.
    /// </summary>
    public virtual ICollection<ImgRcl> ImgRcls { get; set; } = new List<ImgRcl>();
    public string RclDelLogica { get; set; }
    public string RclEsts { get; set; }
    public string RclReq { get; set; }
    public string RclDestino { get; set; }
    public int? SmmNum { get; set; }
    public decimal RclExmCod { get; set; }
    public string RclRap { get; set; }
    public string RclAss { get; set; }
    public string RclStatus { get; set; }
}
