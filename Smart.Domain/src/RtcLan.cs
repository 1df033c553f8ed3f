/*
 * Holds one RtcLan row. RtcSmk is null until set, and the non-null ints RtcOgpId, RtcQtdLanc and
 * RtcTipo read 0 on a new object.
 */
namespace Smart.Domain.Entities;

public class RtcLan
{
    public int RtcId { get; set; }

    public string? RctUnidade { get; set; }

    public string RtcSmk { get; set; } = null!;

    public int RtcOgpId { get; set; }

    public int RtcQtdLanc { get; set; }

    public int RtcTipo { get; set; }

    /// <summary>
    /// Nullable, so an unset interval or daily count stays distinct from 0.
    /// </summary>
    public int? RtcIntervalo { get; set; }

    public int? RtcQtdDia { get; set; }

    public string? RtcProfissional { get; set; }

    public string? RtcDentes { get; set; }

    public int? RtcArcada { get; set; }

    public int? RtcHemiarco { get; set; }

    public int? RtcSextante { get; set; }

    public int? RtcLocal { get; set; }

    public string? RtcAtivo { get; set; }
}
