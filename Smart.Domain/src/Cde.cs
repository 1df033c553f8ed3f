/*
 * Cde holds one record keyed by a decimal CdeCod, its only non-nullable member; every other
 * property is nullable and has no logic.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Cde
{
    /// <summary>
    /// Declared decimal, the same type as CfgCdeCod in Cfg, so the two compare without conversion.
    /// </summary>
    public decimal CdeCod { get; set; }

    public string? CdeNome { get; set; }

    public string? CdeUfeSigla { get; set; }

    public string? CdePaiSigla { get; set; }

    public decimal? CdeRegiao { get; set; }

    public string? CdeStrCod { get; set; }

    /// <summary>
    /// CdeIbge is decimal? while CdeIbgeMesorregiao and CdeIbgeMicrorregiao are int?, so combining
    /// them requires a conversion.
    /// </summary>
    public decimal? CdeIbge { get; set; }

    public string? CdeCodS { get; set; }

    public int? CdeCodInspetFazenda { get; set; }

    public string? CdeNomeacento { get; set; }

    public int? CdeIbgeMesorregiao { get; set; }

    public int? CdeIbgeMicrorregiao { get; set; }

    public string? CdeNomecompleto { get; set; }

    public string? CdeCodSiafi { get; set; }

    public string? CdeEnviaNfe { get; set; }

    public string? CdeCodExterno { get; set; }

    public string? CdeDelLogica { get; set; }

    public DateTime? DtVersao { get; set; }

    public string? CdeUtc { get; set; }

    public string? CdeIndVerao { get; set; }

    public int? CdeIssTamanho { get; set; }
}
