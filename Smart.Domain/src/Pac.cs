/*
 * Holds one Pac record as mutable properties. It has scalar values, references to Cnv, Img, Psv,
 * Loc, Str and Pdc objects, and collections of related Agm, Fle, Loc, Osm, Rcl and Smm objects. A
 * Pac can also point at another Pac and hold a collection of Pac objects, so records of this one
 * type can form chains or trees. The class contains no logic and no validation. Non-nullable
 * strings and required references begin as null behind null! and must be set before use, and the
 * collections begin empty.
 */
namespace Smart.Domain.Entities;

public partial class Pac
{
    /// <summary>
    /// A non-nullable int, so a new object reads 0 here until assigned.
    /// </summary>
    public int PacReg { get; set; }

    /// <summary>
    /// Non-nullable DateTime; when unset it reads as default(DateTime) rather than null.
    /// </summary>
    public DateTime PacDreg { get; set; }

    public int? PacPront { get; set; }

    /// <summary>
    /// null! suppresses the nullable warning only. The value stays null until assigned, and no
    /// length or emptiness rule is applied here.
    /// </summary>
    public string PacNome { get; set; } = null!;

    public string PacSexo { get; set; } = null!;

    public DateTime? PacNasc { get; set; }

    public string? PacFone { get; set; }

    public string? PacCnv { get; set; }

    public string? PacMcnv { get; set; }

    public string? PacTit { get; set; }

    /// <summary>
    /// decimal keeps the digits exactly as given; PacPesoUnid and PacUnidPeso are separate strings
    /// that this class does not relate to the number.
    /// </summary>
    public decimal? PacPeso { get; set; }

    public decimal? PacAlt { get; set; }

    public DateTime? PacDult { get; set; }

    /// <summary>
    /// A nullable short, limited to -32768 through 32767 when present.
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
    /// A nullable int alongside the PacPacRegNavigation reference below. Nothing in this class
    /// copies a value between the two.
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

    /// <summary>
    /// Required string with a null! initializer, like PacUsrLoginCad, PacProntLoc and PacRegStrCod;
    /// each must be assigned before the object is used.
    /// </summary>
    public string PacProntStatus { get; set; } = null!;

    public string? PacTit2 { get; set; }

    public string? PacLtaCod { get; set; }

    public string? PacMatrEmp { get; set; }

    public decimal? PacProCodOcup { get; set; }

    public string? PacNumrgOrg { get; set; }

    public string? PacNumrgUf { get; set; }

    /// <summary>
    /// Held as decimal? while the other address parts are strings, so a value here is numeric only.
    /// </summary>
    public decimal? PacEndNum { get; set; }

    public string? PacZona { get; set; }

    public string? PacEmail { get; set; }

    public string PacUsrLoginCad { get; set; } = null!;

    public string? PacCodFonB { get; set; }

    public string PacProntLoc { get; set; } = null!;

    public string? PacCleCod { get; set; }

    public DateTime? PacDtObito { get; set; }

    public string? PacTrat { get; set; }

    public string? PacCelular { get; set; }

    public int? PacGfcNum { get; set; }

    public int? PacCceNum { get; set; }

    public string? PacSoCritConv { get; set; }

    public DateTime? PacSoDtAdm { get; set; }

    public DateTime? PacSoDtIniFunc { get; set; }

    public decimal? PacSoMesPer { get; set; }

    public string? PacSoCnvCod { get; set; }

    public string? PacSoStatus { get; set; }

    /// <summary>
    /// A second validity date kept as its own nullable field; the class does not compare it with
    /// PacDtValid.
    /// </summary>
    public DateTime? PacDtValid2 { get; set; }

    public decimal? PacCimpPrioridade { get; set; }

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

    public string PacRegStrCod { get; set; } = null!;

    public string? PacIndCnsProprio { get; set; }

    public string? PacIndVip { get; set; }

    public string? PacNumDnv { get; set; }

    public string? PacBloqFms { get; set; }

    public string? PacDayhFreqEscola { get; set; }

    public string? PacDayhRendaFamiliar { get; set; }

    public int? PacIdAnom { get; set; }

    public string? PacCepIndGenerico { get; set; }

    public string? PacCnvCartaoTrilhaUnica { get; set; }

    public string? PacIndWhatsapp { get; set; }

    public string? PacMcnvAntiga { get; set; }

    public string? PacNomeSocial { get; set; }

    public string? PacFlagSocial { get; set; }

    public DateTime? PacDthrSocial { get; set; }

    public int? PacRegXclinic { get; set; }

    public string? PacCateg { get; set; }

    public string? PacInscEst { get; set; }

    public string? PacProdRural { get; set; }

    public int? PacRegKorus { get; set; }

    public DateTime? PacDthrClariped { get; set; }

    public string? PacIndAceiteTermo { get; set; }

    public string? PacTokenHash { get; set; }

    public DateTime? PacTokenHora { get; set; }

    public string? PacExportaResultadoAso { get; set; }

    public string? PacVinCCod { get; set; }

    public string? PacVinTCod { get; set; }

    public string? PacVinSCod { get; set; }

    public int? PacCargaHor { get; set; }

    /// <summary>
    /// PacDtObito, PacDthrObito and the string PacDthrObitoUtc are independent properties. Setting
    /// one does not fill or check the others.
    /// </summary>
    public DateTime? PacDthrObito { get; set; }

    public string? PacObsObito { get; set; }

    public int? PacLasId { get; set; }

    public DateTime? PacVersaoDtHr { get; set; }

    public string? PacUnidPeso { get; set; }

    public string? PacConverAltura { get; set; }

    public string? PacConverPeso { get; set; }

    public string? PacUtc { get; set; }

    public string? PacIndVerao { get; set; }

    public string? PacDthrObitoUtc { get; set; }

    public string? PacLocalTrab { get; set; }

    public string? PacCripto { get; set; }

    public string? PacRgComplemento { get; set; }

    public string? PacMaeCodFon { get; set; }

    public string? PacFlagMaeDesconhecida { get; set; }

    public string? PacPaiEnd { get; set; }

    public string? PacIdMaida { get; set; }

    public string? PacIdProdutoMaida { get; set; }

    public string? PacInscMun { get; set; }

    public string? PacMotBioCod { get; set; }

    public string? PacCnvCobertura { get; set; }

    /// <summary>
    /// Nullable int; null and 0 are distinct values here.
    /// </summary>
    public  int? PacLclTrbCod { get; set; }

    /// <summary>
    /// A reference to another Pac of the same type. When it is set, a Pac can link to a second Pac,
    /// and chains of links are possible.
    /// </summary>
    public virtual Pac? PacPacRegNavigation { get; set; }

    public virtual Cnv? PacCnv2Navigation { get; set; }

    public virtual Cnv? PacCnvNavigation { get; set; }

    public virtual Img? PacImgCodFotoNavigation { get; set; }

    public virtual Psv? PacMedicoNavigation { get; set; }

    /// <summary>
    /// Declared non-nullable but initialised with null!, so the reference is null until assigned.
    /// PacRegStrCodNavigation below behaves the same way.
    /// </summary>
    public virtual Loc PacProntLocNavigation { get; set; } = null!;

    public virtual Str PacRegStrCodNavigation { get; set; } = null!;

    public virtual Cnv? PacSoCnvCodNavigation { get; set; }

    /// <summary>
    /// A single optional Pdc rather than a collection, so a Pac has at most one here.
    /// </summary>
    public virtual Pdc? Pdc { get; set; }

    /// <summary>
    /// Typed as a collection of Pac and starts empty. Adding to it does not set PacPacRegNavigation
    /// on the added objects, nor the reverse.
    /// </summary>
    public virtual ICollection<Pac> InversePacPacRegNavigation { get; set; } = new List<Pac>();

    public virtual ICollection<Agm> Agms { get; set; } = new List<Agm>();

    public virtual ICollection<Fle> Fles { get; set; } = new List<Fle>();

    public virtual ICollection<Loc> Locs { get; set; } = new List<Loc>();

    /// <summary>
    /// Starts empty. Adding an Osm here does not set that Osm's OsmPacNavigation, so both sides
    /// must be assigned to stay consistent.
    /// </summary>
    public virtual ICollection<Osm> Osms { get; set; } = new List<Osm>();

    public virtual ICollection<Rcl> Rcls { get; set; } = new List<Rcl>();

    public virtual ICollection<Smm> Smms { get; set; } = new List<Smm>();
    /// <summary>
    /// Declared after the collections but it is an ordinary scalar property, nullable and null by
    /// default.
    /// </summary>
    public int? PacRioId { get; set; }
    /// <summary>
    /// Non-nullable string with no initializer, so it is null on every new Pac until assigned.
    /// </summary>
    public string PacGrupoProc { get; set; }
}
