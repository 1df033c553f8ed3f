/*
 * Holds one flat, mutable record as a class of auto-properties with no methods, no validation and
 * no navigation links to other classes. Its members fall into two prefix groups, Pac and Pdc, kept
 * side by side in the same object. Only four members are non-nullable value types: PacVersao,
 * PacVersaoDtHr, PacReg and PacDreg. Every other member is nullable, so an instance can be created
 * empty and filled piece by piece. The class is partial, so more members can be declared in
 * another part with the same name and namespace.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Tbh
{
    /// <summary>
    /// PacVersao and PacVersaoDtHr are non-nullable, so an unassigned instance reports 0 and
    /// DateTime.MinValue rather than null. Code reading them can only tell "never set" apart by
    /// checking for those defaults.
    /// </summary>
    public int PacVersao { get; set; }

    public DateTime PacVersaoDtHr { get; set; }

    /// <summary>
    /// PacReg is a plain int, unlike PacPacReg and the four PacRegExterno members, which are int?
    /// and can be null. A new object therefore has PacReg 0 until it is assigned.
    /// </summary>
    public int PacReg { get; set; }

    /// <summary>
    /// PacDreg is a non-nullable DateTime, so it defaults to DateTime.MinValue instead of null.
    /// </summary>
    public DateTime PacDreg { get; set; }

    public int? PacPront { get; set; }

    public string? PacNome { get; set; }

    /// <summary>
    /// PacSexo is a free string rather than an enum, so its type puts no limit on the values it can
    /// hold.
    /// </summary>
    public string? PacSexo { get; set; }

    /// <summary>
    /// DateTime? keeps a time part as well as the date, and nothing in this class truncates it.
    /// </summary>
    public DateTime? PacNasc { get; set; }

    public string? PacFone { get; set; }

    /// <summary>
    /// PacCnv, PacMcnv, PacCnvCod, PacPlnCod and PacTit each have a matching member with a 2 in its
    /// name further down. The two sets are independent properties, and nothing here copies or
    /// compares them.
    /// </summary>
    public string? PacCnv { get; set; }

    public string? PacMcnv { get; set; }

    public string? PacTit { get; set; }

    /// <summary>
    /// PacPeso and PacAlt are decimal? with no unit in their type. The strings PacPesoUnid and
    /// PacAltUnid are separate members, and nothing here keeps the pairs consistent.
    /// </summary>
    public decimal? PacPeso { get; set; }

    public decimal? PacAlt { get; set; }

    public DateTime? PacDult { get; set; }

    /// <summary>
    /// PacFalta is a short?, so it holds at most 32767. PacDtUltFalta is a separate DateTime? that
    /// nothing in this class updates along with it.
    /// </summary>
    public short? PacFalta { get; set; }

    public string? PacEnd { get; set; }

    public string? PacComp { get; set; }

    public string? PacCep { get; set; }

    public string? PacCid { get; set; }

    public string? PacUf { get; set; }

    public string? PacCnvCod { get; set; }

    public string? PacPlnCod { get; set; }

    public DateTime? PacDtUltFalta { get; set; }

    public string? PacEstCivil { get; set; }

    public string? PacNomeMae { get; set; }

    public string? PacAborh { get; set; }

    /// <summary>
    /// PacPacReg has the same int type as PacReg, but the class has no navigation property or check
    /// linking the two values.
    /// </summary>
    public int? PacPacReg { get; set; }

    public string? PacLotacao { get; set; }

    public DateTime? PacDtcnvPag { get; set; }

    public DateTime? PacDtcnvVal { get; set; }

    public string? PacCodDepcnv { get; set; }

    public string? PacCnv2 { get; set; }

    public string? PacMcnv2 { get; set; }

    public string? PacCnv2Cod { get; set; }

    public string? PacPln2Cod { get; set; }

    /// <summary>
    /// PacProCod, PacCdeCod, PacProCodOcup, PacEndNum, PacCimpPrioridade and PacImgCodFoto are
    /// decimal? rather than int or string, so their type accepts fractional values.
    /// </summary>
    public decimal? PacProCod { get; set; }

    public string? PacNumrg { get; set; }

    public string? PacNumcpf { get; set; }

    public string? PacCodFon { get; set; }

    public DateTime? PacDtValid { get; set; }

    public string? PacValid { get; set; }

    public decimal? PacCdeCod { get; set; }

    public string? PacFone2 { get; set; }

    public string? PacRamal { get; set; }

    public int? PacMedico { get; set; }

    public string? PacDiagCid { get; set; }

    public string? PacDiagTpcid { get; set; }

    public string? PacPessoa { get; set; }

    public string? PacProntStatus { get; set; }

    public string? PacTit2 { get; set; }

    public string? PacLtaCod { get; set; }

    public string? PacMatrEmp { get; set; }

    public decimal? PacProCodOcup { get; set; }

    public string? PacNumrgOrg { get; set; }

    public string? PacNumrgUf { get; set; }

    public decimal? PacEndNum { get; set; }

    public string? PacZona { get; set; }

    public string? PacEmail { get; set; }

    public string? PacUsrLoginCad { get; set; }

    public string? PacCodFonB { get; set; }

    public string? PacProntLoc { get; set; }

    public string? PacCleCod { get; set; }

    /// <summary>
    /// PacDtObito and PacDthrObito are two independent DateTime? members, so setting one leaves the
    /// other unchanged.
    /// </summary>
    public DateTime? PacDtObito { get; set; }

    public string? PacTrat { get; set; }

    public string? PacCelular { get; set; }

    public int? PacGfcNum { get; set; }

    public int? PacCceNum { get; set; }

    /// <summary>
    /// The PacSo-prefixed members form their own nullable group. PacSoMesPer is decimal?, and the
    /// rest are strings and dates.
    /// </summary>
    public string? PacSoCritConv { get; set; }

    public DateTime? PacSoDtAdm { get; set; }

    public DateTime? PacSoDtIniFunc { get; set; }

    public decimal? PacSoMesPer { get; set; }

    public string? PacSoCnvCod { get; set; }

    public string? PacSoStatus { get; set; }

    public DateTime? PacDtValid2 { get; set; }

    public decimal? PacCimpPrioridade { get; set; }

    /// <summary>
    /// The four PacRegExterno slots are fixed, numbered int? members. PacRegExterno4 is declared
    /// further down, but declaration order has no effect on how the properties behave.
    /// </summary>
    public int? PacRegExterno1 { get; set; }

    public int? PacRegExterno2 { get; set; }

    public int? PacRegExterno3 { get; set; }

    public int? PacProntExterno { get; set; }

    public string? PacCtps { get; set; }

    public string? PacNit { get; set; }

    public int? PacRegExterno4 { get; set; }

    public string? PacWLogin { get; set; }

    public string? PacWSenha { get; set; }

    public string? PacCodDepcnv2 { get; set; }

    public string? PacMatrEmp2 { get; set; }

    public string? PacContatoDia { get; set; }

    public string? PacContatoTurno { get; set; }

    public string? PacContatoObs { get; set; }

    public string? PacSoStatusMotivo { get; set; }

    public string? PacObs { get; set; }

    public DateTime? PacProntDthr { get; set; }

    public string? PacProntUsrLogin { get; set; }

    public string? PacProntIndGera { get; set; }

    public string? PacSoBrpdh { get; set; }

    public string? PacObs2 { get; set; }

    public string? PacCartaoSus { get; set; }

    public DateTime? PacNumrgDtexp { get; set; }

    public string? PacAlerta { get; set; }

    public string? PacAlertaUsrLogin { get; set; }

    public DateTime? PacAlertaDthr { get; set; }

    public decimal? PacImgCodFoto { get; set; }

    public string? PacSusSiscel { get; set; }

    public string? PacCnesOrigem { get; set; }

    public string? PacOcupVinc { get; set; }

    public int? PacLgrCod { get; set; }

    public string? PacCompExtra { get; set; }

    public string? PacLtaCod2 { get; set; }

    public string? PacQuimioPrescAcesso { get; set; }

    /// <summary>
    /// Members with Ind in their name are string? rather than bool, so their type allows any text
    /// and null, not just two states. These include PacIndSigiloso, PacIndCpfProprio,
    /// PacIndAceitaSms, PacIndCnsProprio, PacIndVip and PacIndWhatsapp.
    /// </summary>
    public string? PacIndSigiloso { get; set; }

    public string? PacIndCpfProprio { get; set; }

    public string? PacIndAceitaSms { get; set; }

    public string? PacBlankCpfJustific { get; set; }

    public string? PacCartaoMagnetico { get; set; }

    public DateTime? PacCartaoMagneticoDthr { get; set; }

    public string? PacCargo { get; set; }

    public string? PacCnvCartaoTrilha1 { get; set; }

    public string? PacCnvCartaoTrilha2 { get; set; }

    public string? PacCtpsSerie { get; set; }

    public string? PacCtpsUf { get; set; }

    public DateTime? PacCtpsDtEmissao { get; set; }

    public string? PacEndCepTit { get; set; }

    public string? PacAltUnid { get; set; }

    public string? PacPesoUnid { get; set; }

    public string? PacRegStrCod { get; set; }

    public string? PacIndCnsProprio { get; set; }

    public string? PacIndVip { get; set; }

    public string? PacNumDnv { get; set; }

    public string? PacBloqFms { get; set; }

    public string? PacDayhFreqEscola { get; set; }

    public string? PacDayhRendaFamiliar { get; set; }

    public int? PacIdAnom { get; set; }

    public string? PacCepIndGenerico { get; set; }

    public string? PacVinCCod { get; set; }

    public string? PacVinTCod { get; set; }

    public string? PacVinSCod { get; set; }

    public int? PacCargaHor { get; set; }

    public string? PacCnvCartaoTrilhaUnica { get; set; }

    public string? PacIndWhatsapp { get; set; }

    public string? PacMcnvAntiga { get; set; }

    /// <summary>
    /// PacNomeSocial, PacFlagSocial and PacDthrSocial are three separate nullable members, and
    /// nothing in this class sets them together.
    /// </summary>
    public string? PacNomeSocial { get; set; }

    public string? PacFlagSocial { get; set; }

    public DateTime? PacDthrSocial { get; set; }

    public DateTime? PacDthrObito { get; set; }

    public string? PacObsObito { get; set; }

    /// <summary>
    /// From here on the members use the Pdc prefix. They live in the same object as the Pac
    /// members, so there is no separate class or key for this part.
    /// </summary>
    public string? PdcNomePai { get; set; }

    public string? PdcReligiao { get; set; }

    public string? PdcNacionalidade { get; set; }

    public string? PdcObs { get; set; }

    /// <summary>
    /// The PdcRespFin members form a group that mixes string? fields with decimal? fields. The
    /// decimal? ones are PdcRespFinCde and PdcRespFinEndNum, which match the decimal? types of
    /// PacCdeCod and PacEndNum.
    /// </summary>
    public string? PdcRespFinCpf { get; set; }

    public string? PdcRespFinNome { get; set; }

    public string? PdcRespFinRg { get; set; }

    public string? PdcRespFinEnd { get; set; }

    public string? PdcRespFinCompl { get; set; }

    public string? PdcRespFinCep { get; set; }

    public decimal? PdcRespFinCde { get; set; }

    public string? PdcRespFinFone1 { get; set; }

    public string? PdcRespFinFone2 { get; set; }

    public string? PdcCor { get; set; }

    public string? PdcGrauInstr { get; set; }

    public string? PdcApelido { get; set; }

    public string? PdcContato { get; set; }

    public string? PdcContatoEnd { get; set; }

    public string? PdcContatoParent { get; set; }

    public string? PdcContatoCep { get; set; }

    public string? PdcContatoFone { get; set; }

    public string? PdcContatoCompl { get; set; }

    public string? PdcProced { get; set; }

    public string? PdcIndicTipo { get; set; }

    public string? PdcIndicDetalhe { get; set; }

    public string? PdcNaturalidade { get; set; }

    /// <summary>
    /// PdcDep1 through PdcDep5 are five fixed slots. The class offers no collection, so a sixth
    /// value has no member to go into.
    /// </summary>
    public string? PdcDep1 { get; set; }

    public string? PdcDep2 { get; set; }

    public string? PdcDep3 { get; set; }

    public string? PdcDep4 { get; set; }

    public string? PdcDep5 { get; set; }

    public string? PdcRespFinParent { get; set; }

    public string? PdcCertNum { get; set; }

    /// <summary>
    /// PdcCertLivro is int? while PdcCertLivro2 is string?, so moving a value between the two needs
    /// a conversion.
    /// </summary>
    public int? PdcCertLivro { get; set; }

    public int? PdcCertFolha { get; set; }

    public string? PdcCertComarca { get; set; }

    public string? PdcCertSubdist { get; set; }

    public DateTime? PdcCertDtEmis { get; set; }

    public string? PdcEmpresa { get; set; }

    public string? PdcOutroDocTipo { get; set; }

    public string? PdcOutroDocNum { get; set; }

    public string? PdcNaturalidadeUf { get; set; }

    public string? PdcCertLivro2 { get; set; }

    public string? PdcRespFinNaturalidade { get; set; }

    public string? PdcRespFinNacionalidade { get; set; }

    /// <summary>
    /// The PdcRn members are all nullable. PdcRnPremIdGest is int?, PdcRnPesoAoNascer is decimal?,
    /// and the rest are strings and dates.
    /// </summary>
    public string? PdcRnStatus { get; set; }

    public string? PdcRnGemelar { get; set; }

    public string? PdcRnPrematuro { get; set; }

    public int? PdcRnPremIdGest { get; set; }

    public string? PdcRnAmamentado { get; set; }

    public string? PdcRnTransfusao { get; set; }

    public DateTime? PdcRnTransfDt { get; set; }

    public string? PdcCoopetativa { get; set; }

    public decimal? PdcRnPesoAoNascer { get; set; }

    public string? PdcRnAntibiotico { get; set; }

    public string? PdcRnAlimentacao { get; set; }

    public decimal? PdcRespFinEndNum { get; set; }

    public string? PdcIndBrasileiro { get; set; }

    public string? PdcPaiSigla { get; set; }

    public DateTime? PdcDataEntradaBrasil { get; set; }

    public string? PdcIndFrequentaEscola { get; set; }

    public string? PdcCojCod { get; set; }

    public string? PdcPisPasep { get; set; }

    public string? PdcTitEleitor { get; set; }

    public string? PdcTitEleitorZona { get; set; }

    public string? PdcTitEleitorSecao { get; set; }

    public string? PdcCerCod { get; set; }

    public decimal? PdcNaturalidadeCdeCod { get; set; }

    public string? PdcRespLegalNome { get; set; }

    public string? PdcRespLegalFone { get; set; }

    /// <summary>
    /// In the PdcDom group only PdcDomNumComodos is numeric (int?); the others are free strings.
    /// </summary>
    public string? PdcDomTipo { get; set; }

    public string? PdcDomTratAgua { get; set; }

    public int? PdcDomNumComodos { get; set; }

    public string? PdcDomAbastAgua { get; set; }

    public string? PdcDomIntEnergiaEletrica { get; set; }

    public string? PdcDomEsgotSanit { get; set; }

    public string? PdcDomDestLixo { get; set; }

    public string? PdcDomCobertoPor { get; set; }

    public string? PdcRespFinEmail { get; set; }

    public string? PdcIdiomas { get; set; }

    public string? PdcSEtniaCod { get; set; }

    public DateTime? PdcRnStatusDthr { get; set; }

    public string? PdcTipoPessoaRespFin { get; set; }

    /// <summary>
    /// PdcTipoIcms is an int?, unlike the string members around it.
    /// </summary>
    public int? PdcTipoIcms { get; set; }

    public string? PdcRespLegalParentesco { get; set; }

    public string? PdcRespLegalSituacao { get; set; }
}
