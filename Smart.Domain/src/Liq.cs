/*
 * Holds two required strings and five optional ones, with no behaviour or checks on their
 * contents.
 */
namespace Smart.Domain.Entities;

public class Liq
{
    public string LiqCod { get; set; } = null!;

    public string LiqDescr { get; set; } = null!;

    public string? LiqDelLogica { get; set; }

    public string? LiqTipo { get; set; }

    public string? LiqIndSangue { get; set; }

    public string? LiqInfoObs { get; set; }

    public string? LiqAlfnum { get; set; }
}
