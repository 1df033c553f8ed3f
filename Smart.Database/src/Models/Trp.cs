/*
 * Holds one Trp row as plain settable properties with no logic. Strings marked null! are meant to
 * be filled in before use, and the nullable ones may stay empty.
 */
using System;

namespace Smart.Database.Models;

public class Trp
{
    public int TrpPac { get; set; }

    public short TrpNum { get; set; }

    public string TrpTipo { get; set; } = null!;

    public string TrpStatus { get; set; } = null!;

    public string TrpStr { get; set; } = null!;

    public string? TrpSmkTipo { get; set; }

    public string? TrpSmkCod { get; set; }

    public int? TrpQtde { get; set; }

    /// <summary>
    /// TrpDthrIni and TrpDthrReg are non-nullable, so an unset value is DateTime.MinValue rather
    /// than null, unlike the optional end, expected-end and cancellation timestamps.
    /// </summary>
    public DateTime TrpDthrIni { get; set; }

    public DateTime? TrpDthrFim { get; set; }

    public DateTime? TrpDthrPrevfim { get; set; }

    public DateTime TrpDthrReg { get; set; }

    public string TrpUsrLogin { get; set; } = null!;

    public string? TrpObs { get; set; }

    public DateTime? TrpDthrCanc { get; set; }

    public string? TrpUsrLoginCanc { get; set; }

    public string? TrpMotTipoCanc { get; set; }

    public string? TrpMotCodCanc { get; set; }

    public string? TrpObsCanc { get; set; }

    public string? TrpCnv { get; set; }

    public string? TrpPln { get; set; }

    public int TrpPsvSolic { get; set; }

    public string? TrpFreqAmg { get; set; }

    public string? TrpDiasAmg { get; set; }
}
