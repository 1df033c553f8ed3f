/*
 * Defines TapSev, which has a decimal TapSevId, a TapSevTapCod text code and two required text
 * fields.
 */
namespace Smart.Domain.Entities;

public class TapSev
{
    public decimal TapSevId { get; set; }

    /// <summary>
    /// TapSevTapCod has the same type as Tap.TapCod, but there is no navigation here, so reaching
    /// the Tap needs a lookup by this value.
    /// </summary>
    public string TapSevTapCod { get; set; } = null!;

    public string TapSevTipo { get; set; } = null!;

    public string TapSevAcao { get; set; } = null!;
}
