/*
 * Holds one large record as public auto-properties with no constructor, methods or validation, so
 * any caller can set any member in any order. Most members are nullable. That marks them optional
 * at compile time but changes nothing at run time: an unset string, whether marked nullable or
 * not, reads as null. Value-type members without ? read as their defaults when unset: 0 for
 * numbers and DateTime.MinValue for dates. Several members share name stems or a trailing 2, yet
 * the class ties none of them together.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Hsp
    {
        public int HspPac { get; set; }

        /// <summary>
        /// A short caps this at 32767. Assigning an int needs an explicit cast, which in an
        /// unchecked context wraps instead of throwing, so (short)32768 gives -32768.
        /// </summary>
        public short HspNum { get; set; }

        public string HspStat { get; set; }

        /// <summary>
        /// This is non-nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// HspDthra below is a DateTime?.
        /// </summary>
        public DateTime HspDthre { get; set; }

        public string HspTipo { get; set; }

        public string HspMot { get; set; }

        public int HspMde { get; set; }

        public string? HspCnv { get; set; }

        public DateTime? HspDthra { get; set; }

        public string? HspTpa { get; set; }

        public int? HspMda { get; set; }

        public string? HspLoc { get; set; }

        public string HspBol { get; set; }

        public string HspPreAlta { get; set; }

        public string? HspTratInt { get; set; }

        /// <summary>
        /// This is a decimal?, unlike the int HspPac. An int converts to decimal implicitly, but
        /// going back needs a cast that fails for fractions or out-of-range values.
        /// </summary>
        public decimal? EHspPacReg { get; set; }

        public decimal? EHspRegGenese { get; set; }

        public string? HspProc1 { get; set; }

        public string? HspProc2 { get; set; }

        public string? HspProc3 { get; set; }

        public string? HspSmkTipo { get; set; }

        public string? HspClincCir { get; set; }

        public string? HspCleCod { get; set; }

        public string? HspUsrAdm { get; set; }

        public string? HspUsrAlta { get; set; }

        /// <summary>
        /// HspDthreAtual is a plain DateTime while HspDthraAtual is nullable, the same split as
        /// HspDthre and HspDthra.
        /// </summary>
        public DateTime HspDthreAtual { get; set; }

        public DateTime? HspDthraAtual { get; set; }

        /// <summary>
        /// This and the seven HspIndUp* properties after it are independent strings. No code here
        /// sets one from another.
        /// </summary>
        public string? HspIndUpgrade { get; set; }

        public string? HspIndUpDiarias { get; set; }

        public string? HspIndUpTaxas { get; set; }

        public string? HspIndUpConsultas { get; set; }

        public string? HspIndUpExames { get; set; }

        public string? HspIndUpTerapias { get; set; }

        public string? HspIndUpCirurg { get; set; }

        public string? HspIndUpOutros { get; set; }

        public string? HspProcedencia { get; set; }

        public string? HspStrCod { get; set; }

        public int? HspPsvSolic { get; set; }

        public string? HspRspNum { get; set; }

        public string? HspSolicTipo { get; set; }

        public string? HspUpgradeJust { get; set; }

        public string? HspUpgradeJustUsr { get; set; }

        public string? HspTratLib { get; set; }

        public string? HspLibPag { get; set; }

        public string? HspTratLibUsrLogin { get; set; }

        public DateTime? HspTratLibDthr { get; set; }

        public string? HspLibPagUsrLogin { get; set; }

        public DateTime? HspLibPagDthr { get; set; }

        /// <summary>
        /// HspLibPagSerie is an int? but HspLibPagNflSerie further down is a string?, so the two
        /// cannot be compared without converting one of them.
        /// </summary>
        public int? HspLibPagSerie { get; set; }

        public int? HspLibPagNum { get; set; }

        public DateTime? HspDtPrevAlta { get; set; }

        public string? HspCondAlta { get; set; }

        public string? HspLibPagNflSerie { get; set; }

        public int? HspLibPagNflNum { get; set; }

        public string? HspMotObito { get; set; }

        /// <summary>
        /// This is a double, while the other fractional members here are decimal?. C# has no
        /// implicit conversion either way between double and decimal, so mixing them needs an
        /// explicit cast.
        /// </summary>
        public double? HspTratValor { get; set; }

        public string? HspIndAcompanhante { get; set; }

        public DateTime? HspPreAltaRegDthr { get; set; }

        public string? HspPreAltaRegUsr { get; set; }

        public string? HspProcedenciaOutra { get; set; }

        public string? HspObs { get; set; }

        public string? HspCcihObs { get; set; }

        public string? HspOrient { get; set; }

        public string? HspRelAltaMotivo { get; set; }

        public string? HspRelAltaEvolucao { get; set; }

        public string? HspIndNecropsia { get; set; }

        public string? HspIndReopera { get; set; }

        /// <summary>
        /// These int? members accept any int, negatives included. Nothing here checks a range.
        /// </summary>
        public int? HspSusQtFilhos { get; set; }

        public string? HspSusGestanteRisco { get; set; }

        public string? HspSusMetContraceptivo { get; set; }

        public string? HspSusInfecHosp { get; set; }

        public string? HspSusCritGestor { get; set; }

        public string? HspSusCritCpfGestor { get; set; }

        public DateTime? HspSusCritDthrGestor { get; set; }

        public int? HspSusDiasFora { get; set; }

        public string? HspIndPermanencia { get; set; }

        public string? HspObitoCidCod { get; set; }

        public string? HspSusSisprenatal { get; set; }

        public string? HspObitoNum { get; set; }

        public string? HspObitoCidAssoc { get; set; }

        public string? HspTransfDestino { get; set; }

        public string? HspMcnv { get; set; }

        public string? HspTissIobEmGest { get; set; }

        public string? HspTissIobAborto { get; set; }

        public string? HspTissIobTranst { get; set; }

        public string? HspTissIobComplicP { get; set; }

        public string? HspTissIobRnSala { get; set; }

        public string? HspTissIobComplicN { get; set; }

        public string? HspTissIobBaixoPeso { get; set; }

        public string? HspTissIobPartoC { get; set; }

        public string? HspTissIobNormal { get; set; }

        public string? HspTissObitoMulher { get; set; }

        public string? HspTissIndicClinica { get; set; }

        public string? HspTissTipoSaida { get; set; }

        /// <summary>
        /// Members ending in 2, such as this one, HspSusMetContraceptivo2, HspMcnvProtocolo2 and
        /// the HspPlanservBmMot*2 pair, have the same types as their unsuffixed namesakes. The
        /// class keeps no relation between the two members of each pair.
        /// </summary>
        public string? HspObitoCidAssoc2 { get; set; }

        public string? HspIndAltaTransf { get; set; }

        public string? HspTissTpGuia { get; set; }

        public string? HspModalidade { get; set; }

        public int? HspSusQtCesarea { get; set; }

        public int? HspSusQtPartoNormal { get; set; }

        public string? HspSusMetContraceptivo2 { get; set; }

        public string? HspTissObs { get; set; }

        public string? HspSolicId { get; set; }

        public string? HspSolicNome { get; set; }

        public decimal? HspMcnvProtocolo { get; set; }

        public string? HspEspCod { get; set; }

        public string? HspTipoAudit { get; set; }

        public string? HspPlanservRatEmpresa { get; set; }

        public string? HspPlanservRatNumero { get; set; }

        /// <summary>
        /// These are short? and int?, the same types as HspNum and HspPac, so values move between
        /// them without conversion once null is handled.
        /// </summary>
        public short? HspMaeHspNum { get; set; }

        public int? HspMaePacReg { get; set; }

        public string? HspCihaProcRealiz { get; set; }

        public string? HspPlanservBmMotTipo { get; set; }

        public string? HspPlanservBmMotCod { get; set; }

        public string? HspTrakPassagem { get; set; }

        public string? HspDifAcomodMotTipo { get; set; }

        public string? HspDifAcomodMotCod { get; set; }

        public string? HspTrakTamAloca { get; set; }

        public DateTime? HspDthrLeito { get; set; }

        public string? HspTrakOrtopedia { get; set; }

        public string? HspIndRefAcomp { get; set; }

        public DateTime? HspDthrHosp { get; set; }

        public DateTime? HspHpDthrLastQuebra { get; set; }

        public string? HspBloqFms { get; set; }

        public string? HspTrakIndRnConfirmado { get; set; }

        public decimal? HspMcnvProtocolo2 { get; set; }

        public string? HspPlanservBmMotTipo2 { get; set; }

        public string? HspPlanservBmMotCod2 { get; set; }

        public string? HspPlnCod { get; set; }

        public DateTime? HspMcnvDtValid { get; set; }

        public string? HspTamIndCurativo { get; set; }

        public DateTime? HspDthrAltaMedica { get; set; }

        public int? HspRpvId { get; set; }

        public string? HspTrakCriticidade { get; set; }

        public DateTime? HspPlanservRatDtEmis { get; set; }

        public int? HspRelatAltaCdgNum { get; set; }

        public int? HspRelatAltaCdgSerie { get; set; }

        public string? HspSosTipoatd { get; set; }

        public int? HspSusIdadeGestacional { get; set; }

        public int? HspSusPesoAoNascer { get; set; }

        public string? HspTrakMigracao { get; set; }

        public int? HspTrakPsvAtend { get; set; }

        public string? HspEvasaoIndAtend { get; set; }

        public string? HspIndDra { get; set; }

        public int? HspGmgCod { get; set; }

        public string? HspPedRef { get; set; }

        public int? HspPsvEncaminhador { get; set; }

        /// <summary>
        /// This is an int?, the same type as GrWeb.GrWebGrSesId and Img.ImgGrSesId.
        /// </summary>
        public int? HspAltGrSesId { get; set; }

        public string? HspCoberturaEsp { get; set; }

        public string? HspRegimeAtend { get; set; }

        public string? HspSaudeOcup { get; set; }

        /// <summary>
        /// HspUtc and HspIndVerao have the same string? shape as HabUtc and HabIndVerao and as
        /// HhsUtc and HhsIndVerao. No conversion to a time offset happens in this class.
        /// </summary>
        public string? HspUtc { get; set; }

        public string? HspIndVerao { get; set; }

        public string? HspLocalAtend { get; set; }

        public string? HspProcedenciaAlta { get; set; }

        public string? HspModAss { get; set; }

        public string? HspCaraterAtend { get; set; }

        public string? HspCidCodAlta { get; set; }

        /// <summary>
        /// This is one of the few non-nullable strings here, yet it still reads as null on a new
        /// instance until assigned.
        /// </summary>
        public string HspGerintStatus { get; set; }

        public string? HspGerintStatusAlta { get; set; }

        public string? HspGerintEncPosAlta { get; set; }
        /// <summary>
        /// HspSerieAgenda, HspNome and HspSerieLanc are non-nullable strings that still start as
        /// null. HspIni is the only nullable DateTime among these last five members.
        /// </summary>
        public string HspSerieAgenda { get; set; }
        public string HspNome { get; set; }
        public DateTime? HspIni { get; set; }
        public string HspSerieLanc { get; set; }
        /// <summary>
        /// This is a short?, so null, 0 and other values are three separate states.
        /// </summary>
        public short? HspDecidiuFicarLeito { get; set; }
    }

}
