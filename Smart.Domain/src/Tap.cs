/*
 * Defines Tap, which has required text fields, integer order and colour values, optional age
 * bounds and duration, and a collection of App. The collection starts as an empty list, so it can
 * be enumerated or added to without a null check.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class Tap
{
    public string TapCod { get; set; } = null!;

    public string TapDescr { get; set; } = null!;

    public string TapTipo { get; set; } = null!;

    public string TapDelLogica { get; set; } = null!;

    /// <summary>
    /// TapOrdem and TapCor are non-nullable ints and default to zero when not set.
    /// </summary>
    public int TapOrdem { get; set; }

    public int TapCor { get; set; }

    public string TapIndDefinitivo { get; set; } = null!;

    public string? TapAbrev { get; set; }

    public string? TapIcon { get; set; }

    public int? TapDuracaoPrevistaH { get; set; }

    public string? TapAdpTipo { get; set; }

    public string? TapAdpCod { get; set; }

    public string TapAcao { get; set; } = null!;

    public string? TapTemPat { get; set; }

    public string TapUtc { get; set; } = null!;

    public string TapIndVerao { get; set; } = null!;

    public string TapSexo { get; set; } = null!;

    /// <summary>
    /// TapIdadeMin and TapIdadeMax are independent int? fields. Nothing in this class checks that
    /// the minimum does not exceed the maximum, and either one may be null on its own.
    /// </summary>
    public int? TapIdadeMin { get; set; }

    public int? TapIdadeMax { get; set; }

    public string? TapIntervalo { get; set; }

    public string? TapPeriodo { get; set; }

    /// <summary>
    /// Apps is virtual, so a derived type can override how it is read.
    /// </summary>
    public virtual ICollection<App> Apps { get; set; } = new List<App>();
}
