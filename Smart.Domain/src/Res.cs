/*
 * Holds one Res row as settable properties with no logic. ResSmkCod, ResCobreBloq and ResAtend
 * start null despite null!. Value-type members such as ResSeq, ResPsvCod and ResValorMin read 0
 * until set, and the nullable rest may stay null.
 */
using System;

namespace Smart.Domain.Entities;

public class Res
{
    public decimal ResSeq { get; set; }

    public string? ResCnvCod { get; set; }

    public string? ResCobre { get; set; }

    public string? ResAutoPrev { get; set; }

    public decimal? ResQtdeLimDia { get; set; }

    public decimal? ResQtdeLimInt { get; set; }

    public string ResSmkCod { get; set; } = null!;

    public string? ResPlnCod { get; set; }

    public int ResPsvCod { get; set; }

    public decimal? ResIntervalo { get; set; }

    public string? ResObs { get; set; }

    public string? ResCtfTipo { get; set; }

    public string? ResCtfCod { get; set; }

    public decimal ResValorMin { get; set; }

    public string? ResUmoSigla { get; set; }

    public string? ResSenhaAutoPrev { get; set; }

    public string ResCobreBloq { get; set; } = null!;

    public string? ResStrSolic { get; set; }

    public string? ResIndExigeAux { get; set; }

    public string? ResSmkTipoAlter { get; set; }

    public string? ResSmkCodAlter { get; set; }

    /// <summary>
    /// These short bounds hold -32768 to 32767, and both read 0 on a new Res. Nothing here checks
    /// that ResIdMin is at most ResIdMax.
    /// </summary>
    public short ResIdMin { get; set; }

    public short ResIdMax { get; set; }

    public string ResAtend { get; set; } = null!;

    public string? ResStrCateg { get; set; }

    public int? ResTempoAutoriz { get; set; }

    public int? ResIntervaloQt { get; set; }

    public int? ResDceId { get; set; }

    public string? ResLtaCod { get; set; }

    /// <summary>
    /// Nullable validity dates. Either may be absent, and the class does not compare them.
    /// </summary>
    public DateTime? ResDtValidIni { get; set; }

    public DateTime? ResDtValidFim { get; set; }

    public string? ResIndPex { get; set; }
}
