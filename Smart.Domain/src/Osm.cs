/*
 * Holds one Osm record as plain mutable properties. Scalar values come first: numbers, strings,
 * dates and decimals. They are followed by references to Cnv, Psv, Pac, Str and Usr objects and a
 * list of Smm children. The class has no methods or checks, so any value can be set and read
 * directly, and being partial lets other declarations add members to it. Non-nullable strings and
 * required references start as null behind a null! initializer, so code must assign them before
 * reading.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Domain.Entities;

public partial class Osm
{
    /// <summary>
    /// A short holds -32768 to 32767, so a value above 32767 does not fit here even though OsmNum
    /// beside it is an int.
    /// </summary>
    public short OsmSerie { get; set; }

    public int OsmNum { get; set; }

    public int OsmPac { get; set; }

    /// <summary>
    /// Non-nullable DateTime, so an unset record reads as default(DateTime), not null; an empty
    /// value is indistinguishable from that minimum date.
    /// </summary>
    public DateTime OsmDthr { get; set; }

    public string? OsmCnv { get; set; }

    public string? OsmProc { get; set; }

    public int OsmMreq { get; set; }

    /// <summary>
    /// null! only silences the compiler's nullable warning. The property is still null on a new
    /// object until something assigns it.
    /// </summary>
    public string OsmStr { get; set; } = null!;

    public string? OsmStatus { get; set; }

    public string? OsmIndUrg { get; set; }

    public short? OsmHspNum { get; set; }

    public string? OsmTipo { get; set; }

    /// <summary>
    /// Unlike OsmDtSolic and the other optional dates below, this one cannot hold null and falls
    /// back to default(DateTime).
    /// </summary>
    public DateTime OsmDtResult { get; set; }

    public string? OsmAtend { get; set; }

    public string? OsmObsColeta { get; set; }

    public string? OsmLtaCod { get; set; }

    public string? OsmCtleCnv { get; set; }

    public string? OsmNotaSala { get; set; }

    public string? OsmCidCod { get; set; }

    public string? OsmObs { get; set; }

    public string? OsmMcnv { get; set; }

    public int? OsmPadraoPreco { get; set; }

    /// <summary>
    /// Nullable DateTime: null here means no value was given, which the non-nullable dates above
    /// cannot express.
    /// </summary>
    public DateTime? OsmDtSolic { get; set; }

    public string? OsmHoraEsp { get; set; }

    public string? OsmSusGrupoAtende { get; set; }

    public string? OsmSusTipoAtende { get; set; }

    public string? OsmCnpjSolic { get; set; }

    public int? OsmSapCod { get; set; }

    public string? OsmLibPag { get; set; }

    public DateTime? OsmLibPagDthr { get; set; }

    public string? OsmLibPagUsr { get; set; }

    public int? OsmMteSerieBenef { get; set; }

    public int? OsmMteSeqBenef { get; set; }

    public short? OsmOsmSerieBenef { get; set; }

    public int? OsmOsmNumBenef { get; set; }

    public int? OsmLibPagSerie { get; set; }

    public int? OsmLibPagNum { get; set; }

    public string? OsmAsoMesRef { get; set; }

    public int? OsmNumExterno { get; set; }

    public string? OsmCmlCnvCod { get; set; }

    public string? OsmLegCod { get; set; }

    public string? OsmCmlConvCod { get; set; }

    public string? OsmCmlConvNome { get; set; }

    public string? OsmLibPagNflSerie { get; set; }

    public int? OsmLibPagNflNum { get; set; }

    public string? OsmIndColetaDom { get; set; }

    public string? OsmMreqIndSline { get; set; }

    public string? OsmUsrLoginCad { get; set; }

    /// <summary>
    /// OsmMreq is a plain int, while OsmMreq2 and OsmMreq3 are nullable. Only the first of the
    /// three always carries a number.
    /// </summary>
    public int? OsmMreq2 { get; set; }

    public int? OsmMreq3 { get; set; }

    public DateTime? OsmDtSolic2 { get; set; }

    public DateTime? OsmDtSolic3 { get; set; }

    public string? OsmNotaSalaCobrancaMat { get; set; }

    /// <summary>
    /// Declared as decimal, while OsmMcnvProtocoloV2 further down is a string; the two hold their
    /// values in different types.
    /// </summary>
    public decimal? OsmMcnvProtocolo { get; set; }

    public int? OsmTipoAcidente { get; set; }

    public string? OsmTipoDoenca { get; set; }

    public int? OsmTempoDoenca { get; set; }

    public string? OsmEscalaDoenca { get; set; }

    public string? OsmTissTipoSaida { get; set; }

    public string? OsmTissIndicClinica { get; set; }

    public string? OsmTissTipoAtende { get; set; }

    public int? OsmSusIdade { get; set; }

    public string? OsmSusSexo { get; set; }

    public DateTime? OsmDthrSaida { get; set; }

    public string? OsmEmpnomeSolic { get; set; }

    public string? OsmTissGuiaPrincipal { get; set; }

    public string? OsmCnesSolic { get; set; }

    public string? OsmWLogin { get; set; }

    public string? OsmWSenha { get; set; }

    public string? OsmNumExternoAlfa { get; set; }

    public string? OsmPlnCod { get; set; }

    public string? OsmObsTiss { get; set; }

    public int? OsmPsvIndic { get; set; }

    public string? OsmImpEtiq { get; set; }

    public string? OsmIndWeb { get; set; }

    public string? OsmPacEtiquetaCipLsf { get; set; }

    public string? OsmEtiquetaCipLsf { get; set; }

    public string? OsmTipoAudit { get; set; }

    public string? OsmPlanservRatEmpresa { get; set; }

    public string? OsmCodCebim { get; set; }

    public string? OsmCodCebim2 { get; set; }

    public string? OsmCodCebim3 { get; set; }

    public string? OsmEmailResult { get; set; }

    public string? OsmCrCor { get; set; }

    public string? OsmPlanservBmMotTipo { get; set; }

    public string? OsmPlanservBmMotCod { get; set; }

    public string? OsmObsExtenso { get; set; }

    public string? OsmTrakPassagem { get; set; }

    public string? OsmIdAlvaro { get; set; }

    public string? OsmObsPendB2b { get; set; }

    public string? OsmIndVacina { get; set; }

    public string? OsmLibPagPrt { get; set; }

    public string? OsmApaePrefeitura { get; set; }

    public string? OsmAutUsoDadosClinicos { get; set; }

    public DateTime? OsmDthrBiometriaUnimed { get; set; }

    public DateTime? OsmPlanservRatDtEmis { get; set; }

    public string? OsmResultadoBiometriaUnimed { get; set; }

    public string? OsmTissGuiaOperadora { get; set; }

    public string? OsmIndAntecipada { get; set; }

    public string? OsmOriSol { get; set; }

    public string? OsmClickProtocolo { get; set; }

    public string? OsmClickRequisicao { get; set; }

    public string? OsmClickIndIntegracao { get; set; }

    public DateTime? OsmDthrExp { get; set; }

    public int? OsmOrpNum { get; set; }

    public string? OsmSusIndProgTransp { get; set; }

    public string? OsmMcnvProtocoloV2 { get; set; }

    public string? OsmToken { get; set; }

    public int? OsmCodJustificativa { get; set; }

    public string? OsmStatusConfirmacao { get; set; }

    public string? OsmIdIntegra { get; set; }

    public string? OsmTpIdentBenef { get; set; }

    public string? OsmCoberturaEsp { get; set; }

    public string? OsmRegimeAtend { get; set; }

    public string? OsmSaudeOcup { get; set; }

    public string? OsmUndSolic { get; set; }

    public string? OsmClickProtId { get; set; }

    public string? OsmClickProtSenha { get; set; }

    public DateTime? OsmDtUltMenstruacao { get; set; }

    public string? OsmIndGestante { get; set; }

    public string? OsmIndLactante { get; set; }

    public int? OsmEspGuia { get; set; }

    /// <summary>
    /// Optional reference: it may be null, and nothing in this class ties it to the OsmCmlCnvCod
    /// string.
    /// </summary>
    public virtual Cnv? OsmCmlCnvCodNavigation { get; set; }

    public virtual Cnv? OsmCnvNavigation { get; set; }

    public virtual Psv? OsmMreq2Navigation { get; set; }

    public virtual Psv? OsmMreq3Navigation { get; set; }

    /// <summary>
    /// Declared non-nullable but initialised with null!, so it is null on a new object until
    /// assigned. The same holds for OsmPacNavigation and OsmStrNavigation.
    /// </summary>
    public virtual Psv OsmMreqNavigation { get; set; } = null!;

    /// <summary>
    /// Pac has an Osms collection, but setting this property does not add the object to that
    /// collection. Nothing in either class keeps the two sides in step.
    /// </summary>
    public virtual Pac OsmPacNavigation { get; set; } = null!;

    public virtual Str OsmStrNavigation { get; set; } = null!;

    public virtual Usr? OsmUsrLoginCadNavigation { get; set; }

    /// <summary>
    /// Starts as an empty List so callers can add or enumerate without a null check. The setter can
    /// still replace it with any collection, including null.
    /// </summary>
    public virtual ICollection<Smm> Smms { get; set; } = new List<Smm>();
}
