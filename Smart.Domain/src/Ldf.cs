/*
 * Holds three required strings and an optional decimal, LdfTam, that is null when unset.
 */
namespace Smart.Domain.Entities;

public class Ldf
{
    public string LdfSmk { get; set; } = null!;

    public string LdfTxt { get; set; } = null!;

    public string LdfTipo { get; set; } = null!;

    public decimal? LdfTam { get; set; }
}
