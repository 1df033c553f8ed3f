/*
 * Holds a Nan record with required NanCod and NanDescr strings, both null until set, and four
 * optional members.
 */
namespace Smart.Domain.Entities;

public partial class Nan
{
    public string NanCod { get; set; } = null!;

    public string NanDescr { get; set; } = null!;

    public string? NanDefinicao { get; set; }

    public string? NanCaracDefin { get; set; }

    public string? NanDelLogica { get; set; }

    public decimal? NanQstCod { get; set; }
}
