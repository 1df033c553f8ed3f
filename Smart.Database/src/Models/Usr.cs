/*
 * Holds one Usr row as scalar properties followed by reference and collection navigations to
 * related rows, with no logic of its own. Non-nullable strings are initialized with null! only to
 * quiet the compiler, so they are null on a new instance until set. Every collection starts as an
 * empty List, so adding to one needs no null check.
 */
using System;
using System.Collections.Generic;

namespace Smart.Database.Models;

public class Usr
{
    public string UsrLogin { get; set; } = null!;

    /// <summary>
    /// UsrCod is a short, so it holds only values from -32768 to 32767.
    /// </summary>
    public short UsrCod { get; set; }

    public string UsrGrp { get; set; } = null!;

    public int? UsrPsv { get; set; }

    public string UsrNome { get; set; } = null!;

    public string? UsrSenha { get; set; }

    public string? UsrNivel { get; set; }

    public string? UsrEpsv { get; set; }

    public string? UsrStrCod { get; set; }

    public string? UsrQuerDicas { get; set; }

    public string? UsrIndComprador { get; set; }

    public string? UsrIndAutorizaCompra { get; set; }

    /// <summary>
    /// The limit amounts are nullable decimals, so having no value stays distinct from a limit of
    /// zero.
    /// </summary>
    public decimal? UsrLimiteCompra { get; set; }

    public string? UsrStatus { get; set; }

    public string? UsrIndCompraCurvaAbc { get; set; }

    public string? UsrCcrCodRecep { get; set; }

    public string? UsrPager { get; set; }

    /// <summary>
    /// Nullable DateTime fields such as UsrDtNasc are null when unset, not DateTime.MinValue.
    /// </summary>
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

    public string? UsrIndAutorizaSr { get; set; }

    public string? UsrIndRecebMsgAuto { get; set; }

    public decimal? UsrImgCodFoto { get; set; }

    public decimal? UsrLimiteCompraBase { get; set; }

    public string? UsrCompradorFone { get; set; }

    public string? UsrCompradorFax { get; set; }

    public DateTime? UsrDtAlterSenha { get; set; }

    public string? UsrIndSenhaExpira { get; set; }

    public string? UsrMatricRh { get; set; }

    public string? UsrSenhaHash { get; set; }

    public string? UsrSenhaPacs { get; set; }

    public string? UsrCorreioAss { get; set; }

    public string? UsrCodExterno { get; set; }

    public string? UsrIndValid { get; set; }

    public DateTime? UsrDthrValid { get; set; }

    /// <summary>
    /// UsrLoginFailCount is a plain int, so it starts at 0 and has no null state, unlike the
    /// nullable last-login timestamps further down.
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

    public string? UsrLoginResDaldaren { get; set; }

    public string? UsrIndMsgTermoRes { get; set; }

    public string? UsrLoginRede { get; set; }

    public string? UsrTokenEmail { get; set; }

    public DateTime? UsrDtAceiteTermoUso { get; set; }

    public string? UsrIndDelegar { get; set; }

    public string? UsrSobSupervisao { get; set; }

    public string? UsrSurpervisor { get; set; }

    public int? UsrPsvSurpervisor { get; set; }

    public string? UsrUtc { get; set; }

    public string? UsrIndVerao { get; set; }

    /// <summary>
    /// Both last-login timestamps are independent of UsrLoginFailCount, and nothing in this class
    /// keeps them consistent with it.
    /// </summary>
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
    /// EF Core ties each navigation to exactly one relationship. The three Agm collections and the
    /// four Smm collections are therefore separate relationships, each following a different Usr
    /// reference on that entity. Navigations are virtual, so lazy-loading proxies can override them
    /// if the context enables them.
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

    /// <summary>
    /// Usg refers to Usr twice, through UsgUsrLoginNavigation and the optional
    /// UsgUsrLoginRegNavigation, which is why two Usg collections appear here.
    /// </summary>
    public virtual ICollection<Usg> UsgUsgUsrLoginNavigations { get; set; } = new List<Usg>();

    public virtual ICollection<Usg> UsgUsgUsrLoginRegNavigations { get; set; } = new List<Usg>();

    /// <summary>
    /// UsrGrpNavigation is marked null! like the required strings. The photo, Psv and Str
    /// references are nullable, alongside their nullable fields UsrImgCodFoto, UsrPsv and
    /// UsrStrCod.
    /// </summary>
    public virtual Grp UsrGrpNavigation { get; set; } = null!;

    public virtual Img? UsrImgCodFotoNavigation { get; set; }

    public virtual Psv? UsrPsvNavigation { get; set; }

    public virtual Str? UsrStrCodNavigation { get; set; }
}
