/*
 * Holds one status-history entry as settable properties; AldOsmSerie, AldOsmNum, AldSmmNum and
 * AldDthr are non-nullable, and every other field is nullable.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Status history of an order item (table ALD).
/// </summary>
public partial class Ald
{
    public short AldOsmSerie { get; set; }

    public int AldOsmNum { get; set; }

    public int AldSmmNum { get; set; }

    /// <summary>
    /// An unset AldDthr reads as DateTime.MinValue, not null.
    /// </summary>
    public DateTime AldDthr { get; set; }

    public DateTime? AldDtColPrev { get; set; }

    public int? AldGrSesId { get; set; }

    public string? AldIndVerao { get; set; }

    public string? AldInfoLibAuto { get; set; }

    public string? AldMotCod { get; set; }

    public string? AldMotTipo { get; set; }

    public string? AldObs { get; set; }

    public string? AldStat { get; set; }

    public string? AldTxt { get; set; }

    public string? AldUsrLogin { get; set; }

    public string? AldUtc { get; set; }

    public string? AldVlrResult { get; set; }
}
