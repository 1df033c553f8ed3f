/*
 * Holds one mutable record with its links: scalar members first, then virtual collection
 * navigations, then four optional single references. Each collection starts as an empty List, so a
 * new object never holds a null collection. Uaf and Usg point back here, and their Usr references
 * match the Uafs collection and the two Usg collections. The last three members come after the
 * navigations. Of these, UsrReg is a non-nullable string with no initialiser, so it is null on a
 * new object until it is set.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Usr
{
    /// <summary>
    /// UsrLogin is non-nullable yet starts null, like every string here initialised with null!.
    /// Members declared string? may legitimately stay null.
    /// </summary>
    public string UsrLogin { get; set; } = null!;

    /// <summary>
    /// UsrCod is a short, so it holds at most 32767.
    /// </summary>
    public short UsrCod { get; set; }

    public string? UsrGrp { get; set; }

    public int? UsrPsv { get; set; }

    public string UsrNome { get; set; } = null!;

    public string UsrSenha { get; set; } = null!;

    public string UsrNivel { get; set; } = null!;

    public string? UsrEpsv { get; set; }

    public string? UsrStrCod { get; set; }

    public string UsrQuerDicas { get; set; } = null!;

    public string UsrIndComprador { get; set; } = null!;

    public string UsrIndAutorizaCompra { get; set; } = null!;

    /// <summary>
    /// UsrLimiteCompra, UsrLimiteCompraBase and UsrLimiteCompraDiario are three independent
    /// decimal? members, and nothing here keeps one within another.
    /// </summary>
    public decimal? UsrLimiteCompra { get; set; }

    public string UsrStatus { get; set; } = null!;

    public string UsrIndCompraCurvaAbc { get; set; } = null!;

    public string? UsrCcrCodRecep { get; set; }

    public string? UsrPager { get; set; }

    public DateTime? UsrDtNasc { get; set; }

    public string? UsrSexo { get; set; }

    public string? UsrFone { get; set; }

    public string? UsrCelular { get; set; }

    public string? UsrEmail { get; set; }

    public string? UsrCpf { get; set; }

    public string? UsrRg { get; set; }

    public string? UsrEnd { get; set; }

    public string? UsrComp { get; set; }

    public string? UsrCep { get; set; }

    public decimal? UsrCdeCod { get; set; }

    public string UsrIndAutorizaSr { get; set; } = null!;

    public string UsrIndRecebMsgAuto { get; set; } = null!;

    public decimal? UsrImgCodFoto { get; set; }

    public decimal? UsrLimiteCompraBase { get; set; }

    public string? UsrCompradorFone { get; set; }

    public string? UsrCompradorFax { get; set; }

    public DateTime? UsrDtAlterSenha { get; set; }

    public string? UsrIndSenhaExpira { get; set; }

    public string? UsrMatricRh { get; set; }

    /// <summary>
    /// UsrSenhaHash and UsrSaltHash are nullable strings separate from the non-nullable UsrSenha,
    /// and nothing in this class derives one from another.
    /// </summary>
    public string? UsrSenhaHash { get; set; }

    public string? UsrSenhaPacs { get; set; }

    public string? UsrCorreioAss { get; set; }

    public string? UsrCodExterno { get; set; }

    public string? UsrIndValid { get; set; }

    public DateTime? UsrDthrValid { get; set; }

    /// <summary>
    /// UsrLoginFailCount is a non-nullable int that starts at 0. UsrDtLastLoginFail and
    /// UsrUtcLastFail are separate nullable members that nothing here updates with it.
    /// </summary>
    public int UsrLoginFailCount { get; set; }

    public decimal? UsrTxUserDic { get; set; }

    public int? UsrCpPrazoVenc { get; set; }

    public string? UsrNomeCompleto { get; set; }

    public int? UsrGmgCod { get; set; }

    public string? UsrBloqFms { get; set; }

    public string? UsrFilaTcmCod { get; set; }

    public string? UsrFilaCmtCod { get; set; }

    public string? UsrCompradorMail { get; set; }

    public string? UsrUsaApliccs { get; set; }

    public decimal? UsrLimiteCompraDiario { get; set; }

    public string? UsrPrimeiroLogin { get; set; }

    public string? UsrIndDuploFator { get; set; }

    public string? UsrUltimaSenha { get; set; }

    public string? UsrNovo { get; set; }

    public string? UsrIndIntegracaoPacs { get; set; }

    public string? UsrLoginResUnimed { get; set; }

    public string? UsrIndMsgTermoRes { get; set; }

    public string? UsrLoginRede { get; set; }

    public string? UsrTokenEmail { get; set; }

    public DateTime? UsrDtAceiteTermoUso { get; set; }

    public string? UsrIndDelegar { get; set; }

    public string? UsrSobSupervisao { get; set; }

    public string? UsrSurpervisor { get; set; }

    public int? UsrPsvSurpervisor { get; set; }

    /// <summary>
    /// UsrUtc and UsrIndVerao are the same non-nullable pair that Uaf carries as UafUtc and
    /// UafIndVerao. Nothing links the two copies.
    /// </summary>
    public string UsrUtc { get; set; } = null!;

    public string UsrIndVerao { get; set; } = null!;

    public DateTime? UsrDtLastLogin { get; set; }

    public DateTime? UsrDtLastLoginFail { get; set; }

    public string? UsrUtcLastFail { get; set; }

    public string? UsrEndCepTit { get; set; }

    public int? UsrSsu { get; set; }

    public string? UsrSaltHash { get; set; }

    public string? UsrUltimoSsu { get; set; }

    public string? UsrIndBoasvindasFacelift { get; set; }

    public string? UsrIndDig { get; set; }

    /// <summary>
    /// The collections are virtual, so a subclass can override them. Agm, Smm and Usg each get more
    /// than one collection, one per name suffix, because the same class can refer to a Usr through
    /// different members.
    /// </summary>
    public virtual ICollection<Agd> Agds { get; set; } = new List<Agd>();

    public virtual ICollection<Agm> AgmAgmCancUsrLoginNavigations { get; set; } = new List<Agm>();

    public virtual ICollection<Agm> AgmAgmConfirmUsrNavigations { get; set; } = new List<Agm>();

    public virtual ICollection<Agm> AgmAgmUsrLoginNavigations { get; set; } = new List<Agm>();

    public virtual ICollection<Fle> Fles { get; set; } = new List<Fle>();

    public virtual ICollection<ImgRcl> ImgRcls { get; set; } = new List<ImgRcl>();

    public virtual ICollection<Img> Imgs { get; set; } = new List<Img>();

    public virtual ICollection<Osm> Osms { get; set; } = new List<Osm>();

    public virtual ICollection<Rcl> Rcls { get; set; } = new List<Rcl>();

    public virtual ICollection<Smm> SmmSmmAuditoUsrLoginNavigations { get; set; } = new List<Smm>();

    public virtual ICollection<Smm> SmmSmmRepNavigations { get; set; } = new List<Smm>();

    public virtual ICollection<Smm> SmmSmmUsrLoginLancNavigations { get; set; } = new List<Smm>();

    public virtual ICollection<Smm> SmmSmmVacUsrLancNavigations { get; set; } = new List<Smm>();

    public virtual ICollection<Uaf> Uafs { get; set; } = new List<Uaf>();

    public virtual ICollection<Usg> UsgUsgUsrLoginNavigations { get; set; } = new List<Usg>();

    public virtual ICollection<Usg> UsgUsgUsrLoginRegNavigations { get; set; } = new List<Usg>();

    /// <summary>
    /// The four single references are nullable, matching their nullable key members: UsrGrp
    /// (string?), UsrImgCodFoto (decimal?), UsrPsv (int?) and UsrStrCod (string?).
    /// </summary>
    public virtual Grp? UsrGrpNavigation { get; set; }

    public virtual Img? UsrImgCodFotoNavigation { get; set; }

    public virtual Psv? UsrPsvNavigation { get; set; }

    public virtual Str? UsrStrCodNavigation { get; set; }
    public string UsrReg { get; set; }
    /// <summary>
    /// UsrAtivoSn is a plain bool that defaults to false, whereas UsrStatus is a string, and
    /// nothing here keeps them in step.
    /// </summary>
    public bool UsrAtivoSn { get; set; }
    public int? UsrNum { get; set; }
}
