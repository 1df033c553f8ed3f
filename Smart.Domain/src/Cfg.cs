/*
 * Cfg holds one record of settings as flat auto-properties, with no behavior. CfgEmp is the only
 * non-nullable member. Every other value, including the two navigation properties at the end, is
 * nullable and starts null, so each reader must handle a missing setting. Related settings are
 * grouped by type, such as the tolerance decimals, the Ccr/Crpsv string pairs and the e-mail
 * strings, but nothing here makes a group be filled together. The class is partial.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Cfg
{
    /// <summary>
    /// Declared non-nullable but initialized with null!, so it holds null until it is assigned.
    /// </summary>
    public string CfgEmp { get; set; } = null!;

    public string? CfgCgc { get; set; }

    public string? CfgEnd { get; set; }

    public string? CfgComp { get; set; }

    public string? CfgCep { get; set; }

    public string? CfgCid { get; set; }

    public string? CfgUf { get; set; }

    public string? CfgDdd { get; set; }

    public string? CfgCons { get; set; }

    public string? CfgStmat { get; set; }

    public string? CfgFilme { get; set; }

    public decimal? CfgVlrfilme { get; set; }

    public string? CfgStamb { get; set; }

    /// <summary>
    /// CfgIniDiaria, CfgTolEntDiaria and CfgTolSaiDiaria form a decimal trio, and the Plantao trio
    /// below repeats it with the same types.
    /// </summary>
    public decimal? CfgIniDiaria { get; set; }

    public decimal? CfgTolEntDiaria { get; set; }

    public decimal? CfgTolSaiDiaria { get; set; }

    public decimal? CfgIniPlantao { get; set; }

    public decimal? CfgTolEntPlantao { get; set; }

    public decimal? CfgTolSaiPlantao { get; set; }

    public decimal? CfgTolHora { get; set; }

    public string? CfgGeraOsPdm { get; set; }

    public string? CfgCnvPrt { get; set; }

    public string? CfgModuloMat { get; set; }

    /// <summary>
    /// Declared decimal?, matching the decimal CdeCod in Cde.
    /// </summary>
    public decimal? CfgCdeCod { get; set; }

    public string? CfgFone { get; set; }

    /// <summary>
    /// CfgRotP1 to CfgRotP4 are declared here, while CfgRotP5 and CfgRotP6 come further down; all
    /// six are string?.
    /// </summary>
    public string? CfgRotP1 { get; set; }

    public string? CfgRotP2 { get; set; }

    public string? CfgRotP3 { get; set; }

    public string? CfgRotP4 { get; set; }

    public decimal? CfgIss { get; set; }

    public string? CfgRsoc { get; set; }

    public string? CfgCodUfSus { get; set; }

    public string? CfgUnidSus { get; set; }

    /// <summary>
    /// Each of these Fin groups has both a Ccr and a Crpsv string, whereas the later Is, Ir, Pis,
    /// Cofins and Csll entries have only a Ccr.
    /// </summary>
    public string? CfgFinMuCcr { get; set; }

    public string? CfgFinMuCrpsv { get; set; }

    public string? CfgFinDeCcr { get; set; }

    public string? CfgFinDeCrpsv { get; set; }

    public string? CfgFinCoCcr { get; set; }

    public string? CfgFinCoCrpsv { get; set; }

    public string? CfgFinRnCcr { get; set; }

    public string? CfgFinRnCrpsv { get; set; }

    public string? CfgFinGnCcr { get; set; }

    public string? CfgFinGnCrpsv { get; set; }

    public string? CfgMoeda { get; set; }

    public string? CfgFax { get; set; }

    public string? CfgInscEst { get; set; }

    public string? CfgConvParticular { get; set; }

    public string? CfgMatriz { get; set; }

    public string? CfgCcArred { get; set; }

    public string? CfgCodfon { get; set; }

    public string? CfgFinIsCcr { get; set; }

    public string? CfgFinIrCcr { get; set; }

    public string? CfgEmail { get; set; }

    public string? CfgHomepage { get; set; }

    public string? CfgLimite { get; set; }

    public string? CfgStarq { get; set; }

    public string? CfgRotP5 { get; set; }

    public string? CfgCcrNoRat { get; set; }

    public string? CfgDiretor { get; set; }

    public string? CfgIndHomecare { get; set; }

    public string? CfgAbramgeZero { get; set; }

    public decimal? CfgCltCodMw20 { get; set; }

    public string? CfgFinPisCcr { get; set; }

    public string? CfgFinCofinsCcr { get; set; }

    public string? CfgFinCsllCcr { get; set; }

    public string? CfgIndQuimio { get; set; }

    public string? CfgIndNefro { get; set; }

    public string? CfgCnes { get; set; }

    public string? CfgUnidSusSihd { get; set; }

    public string? CfgHorEntregaResultIni { get; set; }

    public string? CfgHorEntregaResultFim { get; set; }

    /// <summary>
    /// CfgDiretorCpf is a string while CfgDiretorCrm below is int?, so the two are read
    /// differently.
    /// </summary>
    public string? CfgDiretorCpf { get; set; }

    public string? CfgCnvSus { get; set; }

    public int? CfgDiretorCrm { get; set; }

    public string? CfgEmpExtendido { get; set; }

    public string? CfgIndDiariaLancDia { get; set; }

    public string? CfgTissIndSadtAux { get; set; }

    public string? CfgIndContab { get; set; }

    public string? CfgTissUnidSolic { get; set; }

    public int? CfgEmpBaseTiss { get; set; }

    public string? CfgTissExibeCid { get; set; }

    public string? CfgSusLongaUnif { get; set; }

    public DateTime? CfgDummyDate { get; set; }

    /// <summary>
    /// Cfg1, Cfg2 and Cfg3 are generic string slots; nothing here constrains what they hold.
    /// </summary>
    public string? Cfg1 { get; set; }

    public string? Cfg2 { get; set; }

    public int? CfgSrtnFaseCred { get; set; }

    public string? CfgUnidSusSihdAih { get; set; }

    public string? CfgIndProduto { get; set; }

    /// <summary>
    /// Declared int?, so a missing value reads as null rather than zero.
    /// </summary>
    public int? CfgVersaoDb { get; set; }

    public string? Cfg3 { get; set; }

    public string? CfgIndBaseTeste { get; set; }

    public int? CfgTolMinHoraExcede { get; set; }

    public DateTime? CfgSusDtCorteCompet { get; set; }

    public string? CfgRotP6 { get; set; }

    public string? CfgDiretorCns { get; set; }

    public DateTime? CfgDtBase { get; set; }

    public int? CfgPsvCodFarmac { get; set; }

    public string? CfgTt { get; set; }

    public int? CfgEmpCod { get; set; }

    public string? CfgUtc { get; set; }

    public string? CfgModeloConsentimento { get; set; }

    /// <summary>
    /// Five optional e-mail strings follow, and each can be null independently of the others.
    /// </summary>
    public string? CfgEmailNotificacaoAgravo { get; set; }

    public string? CfgEmailMinisterioSaude { get; set; }

    public string? CfgEmailSecretariaEstadual { get; set; }

    public string? CfgEmailTi { get; set; }

    public string? CfgEmailGerente { get; set; }

    public int? CfgLimiarOcupacao { get; set; }

    public DateTime? CfgSiningTime { get; set; }

    public string? CfgIndVerao { get; set; }

    public string? CfgPixeonid { get; set; }

    public string? CfgUsaEmpenho { get; set; }

    /// <summary>
    /// A nullable navigation property with no initializer, so it stays null unless it is set or
    /// loaded; its name matches the string property CfgCnvSus above.
    /// </summary>
    public virtual Cnv? CfgCnvSusNavigation { get; set; }

    /// <summary>
    /// Follows the same pattern, named after the string property CfgStarq.
    /// </summary>
    public virtual Str? CfgStarqNavigation { get; set; }
}
