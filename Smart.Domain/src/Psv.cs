/*
 * Holds one record as get/set properties, with no behavior: scalar members come first, then
 * references to related objects. Each relationship is either an ICollection that starts as an
 * empty List or a single nullable reference. Several types, such as Agd, Agm, Cnv, Osm, Rcl, Rfe,
 * Smm and Str, are reached through two or three separate collections. Psv also refers to its own
 * type, through single references and collections of Psv. Scalar id members sit beside references
 * of matching name, and nothing in the class keeps the two in step.
 */
using Smart.Domain.Entities;

namespace Smart.Domain.Entities;

public partial class Psv
{
    /// <summary>
    /// PsvCod is the only non-nullable value-type member, so it reads 0 until assigned.
    /// </summary>
    public int PsvCod { get; set; }

    public string? PsvTipo { get; set; }

    public string? PsvApel { get; set; }

    public string? PsvNome { get; set; }

    public string? PsvFone1 { get; set; }

    public string? PsvFone2 { get; set; }

    public string? PsvEnd { get; set; }

    public string? PsvComp { get; set; }

    public string? PsvCep { get; set; }

    public string? PsvCid { get; set; }

    public string? PsvUf { get; set; }

    public string? PsvVinc { get; set; }

    public string? PsvCc { get; set; }

    public string? PsvTrat { get; set; }

    /// <summary>
    /// This is stored as int?, while PsvCrmStatus and PsvCrmGenerico are strings, so it can't hold
    /// leading zeros or non-digit characters.
    /// </summary>
    public int? PsvCrm { get; set; }

    public string? PsvFax { get; set; }

    public string? PsvBip { get; set; }

    public string? PsvSexo { get; set; }

    public DateTime? PsvDtNasc { get; set; }

    public string? PsvFone3 { get; set; }

    public string? PsvFonebip { get; set; }

    public string? PsvCpf { get; set; }

    /// <summary>
    /// PsvCdeCod, PsvCctCod, PsvImgCodFoto and PsvImgCodAssinat are decimal?, not int?, and the
    /// class puts no limit on their values.
    /// </summary>
    public decimal? PsvCdeCod { get; set; }

    public decimal? PsvCctCod { get; set; }

    public string? PsvEmail { get; set; }

    public string? PsvObs { get; set; }

    public string? PsvFilaNome { get; set; }

    public decimal? PsvFilaTempoMax { get; set; }

    public int? PsvEmpCod { get; set; }

    /// <summary>
    /// This matches PsvImgCodFotoNavigation below by name. Assigning this number does not change
    /// that Img reference, and changing the reference does not change this number.
    /// </summary>
    public decimal? PsvImgCodFoto { get; set; }

    public decimal? PsvImgCodAssinat { get; set; }

    public string? PsvFilaEscopo { get; set; }

    public string? PsvCnpjSolic { get; set; }

    public int? PsvGmrCod { get; set; }

    public string? PsvCidUf { get; set; }

    public int? PsvEmpCodRhp { get; set; }

    public int? PsvLaminasDia { get; set; }

    public int? PsvLaminasSuspDia { get; set; }

    public int? PsvLaminasCqDia { get; set; }

    public int? PsvPsvResp { get; set; }

    public string? PsvObsCad { get; set; }

    public string? PsvNit { get; set; }

    public string? PsvChaveSline { get; set; }

    public string? PsvCelular { get; set; }

    public string? PsvCartaoSus { get; set; }

    public string? PsvPerfilConsult { get; set; }

    public string? PsvPerfilOrdemConsult { get; set; }

    public int? PsvPerfilConsultFilaDest { get; set; }

    public string? PsvUnimedbhCod { get; set; }

    public string? PsvSusVinculo { get; set; }

    public string? PsvSusCnpj { get; set; }

    public string? PsvSusNivelSupSa04z { get; set; }

    public string? PsvConselho { get; set; }

    /// <summary>
    /// This matches PsvPsvCodFilaNavigation by name. Setting it alone does not update that
    /// reference or the InversePsvPsvCodFilaNavigation collection.
    /// </summary>
    public int? PsvPsvCodFila { get; set; }

    public string? PsvSusIndReceb { get; set; }

    public string? PsvRg { get; set; }

    public string? PsvCnes { get; set; }

    public string? PsvRgOrg { get; set; }

    public string? PsvRgUf { get; set; }

    public string? PsvNomeMae { get; set; }

    public string? PsvNomePai { get; set; }

    public decimal? PsvNaturalidadeCdeCod { get; set; }

    public string? PsvRacCod { get; set; }

    public string? PsvPisPasep { get; set; }

    public DateTime? PsvRgEmissao { get; set; }

    public string? PsvCerCod { get; set; }

    public string? PsvCerNum { get; set; }

    public string? PsvCerLivro { get; set; }

    /// <summary>
    /// PsvCerFolha is the only int? in the PsvCer group. The rest of that group are strings and one
    /// DateTime?.
    /// </summary>
    public int? PsvCerFolha { get; set; }

    public string? PsvCerComarca { get; set; }

    public string? PsvCerSubdist { get; set; }

    public DateTime? PsvCerDtEmis { get; set; }

    public string? PsvIndBrasileiro { get; set; }

    public string? PsvNacionalidadePaiSigla { get; set; }

    public DateTime? PsvDataEntradaBrasil { get; set; }

    public DateTime? PsvDataNaturalizacao { get; set; }

    public string? PsvNaturalizacaoPortaria { get; set; }

    public string? PsvTituloEleitor { get; set; }

    public string? PsvTituloEleitorZona { get; set; }

    public string? PsvTituloEleitorSecao { get; set; }

    public string? PsvCtpsNumero { get; set; }

    public string? PsvCtpsSerie { get; set; }

    public string? PsvCtpsUf { get; set; }

    public DateTime? PsvCtpsDtEmissao { get; set; }

    public string? PsvIndFrequentaEscola { get; set; }

    public string? PsvEcdCod { get; set; }

    public string? PsvCojCod { get; set; }

    public string? PsvEndNum { get; set; }

    public string? PsvEndBairro { get; set; }

    public string? PsvEndCepTit { get; set; }

    public string? PsvVinCCod { get; set; }

    public string? PsvVinTCod { get; set; }

    public string? PsvVinSCod { get; set; }

    public int? PsvCargaHorAmb { get; set; }

    public int? PsvCargaHorHos { get; set; }

    public int? PsvCargaHorOut { get; set; }

    public string? PsvPgBanco { get; set; }

    public string? PsvPgAgencia { get; set; }

    public string? PsvPgConta { get; set; }

    public string? PsvFilaSenhaPrefixo { get; set; }

    public string? PsvIndCoAss { get; set; }

    public string? PsvCrmStatus { get; set; }

    public string? PsvIndViewForaHab { get; set; }

    public string? PsvIndMarcMult { get; set; }

    public string? PsvStrCod { get; set; }

    public string? PsvIndWebLaudoAgd { get; set; }

    public string? PsvCodExterno { get; set; }

    /// <summary>
    /// PsvQtNorm, PsvContNorm, PsvQtPrio and PsvContPrio are independent nullable ints. The class
    /// does not increment or reset them.
    /// </summary>
    public int? PsvQtNorm { get; set; }

    public int? PsvContNorm { get; set; }

    public int? PsvQtPrio { get; set; }

    public int? PsvContPrio { get; set; }

    public string? PsvCorBotaoTotem { get; set; }

    public DateTime? PsvDthrReg { get; set; }

    public string? PsvFilaSmkCod { get; set; }

    public string? PsvFilaSmkTipo { get; set; }

    public string? PsvIndFilaExigeHsp { get; set; }

    public string? PsvIndMedicoVip { get; set; }

    public string? PsvPosProf { get; set; }

    public string? PsvIndEmailPac { get; set; }

    public string? PsvUnimed7lCod { get; set; }

    /// <summary>
    /// This matches the PsvPreceptorPsvCodNavigation reference by name. The class does not keep the
    /// number and the reference in step.
    /// </summary>
    public int? PsvPreceptorPsvCod { get; set; }

    public string? PsvIndCrnProv { get; set; }

    public string? PsvIndRevisorLabet { get; set; }

    public string? PsvEmergesSmkTipo { get; set; }

    public string? PsvEmergesSmkCod { get; set; }

    public string? PsvColorBotaoTotem { get; set; }

    public string? PsvCert { get; set; }

    public string? PsvCrmGenerico { get; set; }

    public int? PsvEmpCodDest { get; set; }

    public int? PsvPsvCodDest { get; set; }

    public string? PsvCertisignRemoteSenha { get; set; }

    public string? PsvCertisignRemoteStatus { get; set; }

    public string? PsvBoaconsultaId { get; set; }

    public string? PsvIndBoaConsulta { get; set; }

    public string? PsvIndBoaConsultaWl { get; set; }

    public string? PsvBoaconsultaIndAtivo { get; set; }

    public string? PsvBoaconsultaUrlFoto { get; set; }

    public int? PsvTolifeForward { get; set; }

    public string? PsvFlagMaeDesconhecida { get; set; }

    public string? PsvNumPassaporte { get; set; }

    public string? PsvPaisEmissorPassaporte { get; set; }

    public DateTime? PsvDataEmissaoPassaporte { get; set; }

    public DateTime? PsvDataValidadePassaporte { get; set; }

    public string? PsvPaisNasc { get; set; }

    public string? PsvSEtniaCod { get; set; }

    public string? PsvEspCod { get; set; }

    public string? PsvNomeSocial { get; set; }

    public string? PsvFlagNomeSocial { get; set; }

    public string? PsvRgComplemento { get; set; }

    public string? PsvGenero { get; set; }

    public string? PsvTipoNacionalidade { get; set; }

    public string? PsvRegistroFuncional { get; set; }

    public string? PsvSobSupervisao { get; set; }

    /// <summary>
    /// PsvSurpervisor and PsvSupervisor below are two separate int? members, and writing one leaves
    /// the other unchanged.
    /// </summary>
    public int? PsvSurpervisor { get; set; }

    public string? PsvUtc { get; set; }

    public string? PsvIndVerao { get; set; }

    public decimal? PsvOcup { get; set; }

    public string? PsvPais { get; set; }

    public int? PsvSupervisor { get; set; }

    public string? PsvUuidMaida { get; set; }

    /// <summary>
    /// Each collection starts as an empty list, so it can be enumerated or added to on a new
    /// instance without a null check. Two collections of the same type, such as these Agd ones, are
    /// separate lists, and adding an item to one does not add it to the other.
    /// </summary>
    public virtual ICollection<Agd> AgdAgdAuxNavigations { get; set; } = new List<Agd>();

    public virtual ICollection<Agd> AgdAgdMedNavigations { get; set; } = new List<Agd>();

    public virtual ICollection<Agm> AgmAgmAuxNavigations { get; set; } = new List<Agm>();

    public virtual ICollection<Agm> AgmAgmMedNavigations { get; set; } = new List<Agm>();

    public virtual ICollection<Agm> AgmAgmPsvSolic2Navigations { get; set; } = new List<Agm>();

    public virtual ICollection<Agm> AgmAgmPsvSolic3Navigations { get; set; } = new List<Agm>();

    public virtual ICollection<Cnv> CnvCnvPsvFatDefaultNavigations { get; set; } = new List<Cnv>();

    public virtual ICollection<Cnv> CnvCnvSoPsvCoord2Navigations { get; set; } = new List<Cnv>();

    public virtual ICollection<Cnv> CnvCnvSoPsvCoordNavigations { get; set; } = new List<Cnv>();

    public virtual ICollection<Fle> Fles { get; set; } = new List<Fle>();

    /// <summary>
    /// These two collections hold records of this same Psv type, so a graph of Psv objects can
    /// contain cycles. Code that walks them recursively needs to stop on records it has already
    /// visited.
    /// </summary>
    public virtual ICollection<Psv> InversePsvPreceptorPsvCodNavigation { get; set; } = new List<Psv>();

    public virtual ICollection<Psv> InversePsvPsvCodFilaNavigation { get; set; } = new List<Psv>();

    public virtual ICollection<Osm> OsmOsmMreq2Navigations { get; set; } = new List<Osm>();

    public virtual ICollection<Osm> OsmOsmMreq3Navigations { get; set; } = new List<Osm>();

    public virtual ICollection<Osm> OsmOsmMreqNavigations { get; set; } = new List<Osm>();

    public virtual ICollection<Pac> Pacs { get; set; } = new List<Pac>();

    public virtual ICollection<Rcl> RclRclMedNavigations { get; set; } = new List<Rcl>();

    public virtual ICollection<Rcl> RclRclPsvPrevCoAssNavigations { get; set; } = new List<Rcl>();

    public virtual ICollection<Rfe> RfeRfePsvCodNavigations { get; set; } = new List<Rfe>();

    public virtual ICollection<Rfe> RfeRfePsvFilaAnteriorNavigations { get; set; } = new List<Rfe>();

    /// <summary>
    /// Smk is a single optional reference and Smks is a collection of the same type. They are
    /// independent members.
    /// </summary>
    public virtual Smk? Smk { get; set; }

    public virtual ICollection<Smk> Smks { get; set; } = new List<Smk>();

    public virtual ICollection<Smm> SmmSmmAuxNavigations { get; set; } = new List<Smm>();

    public virtual ICollection<Smm> SmmSmmMedNavigations { get; set; } = new List<Smm>();

    public virtual ICollection<Str> StrStrPsvDefNavigations { get; set; } = new List<Str>();

    public virtual ICollection<Str> StrStrRespNavigations { get; set; } = new List<Str>();

    /// <summary>
    /// These Img references may be null even when the matching PsvImgCodAssinat or PsvImgCodFoto
    /// number is set, because the class does not link or load them.
    /// </summary>
    public virtual Img? PsvImgCodAssinatNavigation { get; set; }

    public virtual Img? PsvImgCodFotoNavigation { get; set; }

    /// <summary>
    /// These are optional references to other Psv records. Either may be null, and following them
    /// can loop back to the starting record.
    /// </summary>
    public virtual Psv? PsvPreceptorPsvCodNavigation { get; set; }

    public virtual Psv? PsvPsvCodFilaNavigation { get; set; }

    public virtual Str? PsvStrCodNavigation { get; set; }

    public virtual ICollection<Usr> Usrs { get; set; } = new List<Usr>();
    /// <summary>
    /// The trailing strings have no ? and no initializer, so each starts as null on a new instance.
    /// PsvPac and PsvDthr are nullable value types.
    /// </summary>
    public string PsvCobraHonor { get; set; }
    public string PsvORegion { get; set; }
    public string PsvTpcod { get; set; }
    public string PsvUsr { get; set; }
    public int? PsvPac { get; set; }
    public DateTime? PsvDthr { get; set; }
}
