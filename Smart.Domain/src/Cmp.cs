/*
 * Cmp pairs two required strings with an optional decimal CmpQt.
 */
namespace Smart.Domain.Entities;

public partial class Cmp
{
    public string CmpCod { get; set; } = null!;

    public string CmpItem { get; set; } = null!;

    public decimal? CmpQt { get; set; }
}
