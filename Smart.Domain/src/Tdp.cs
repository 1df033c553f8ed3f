/*
 * Holds one mutable record with one optional string and four non-nullable strings that start null
 * until assigned.
 */
namespace Smart.Domain.Entities;

public partial class Tdp
{
    public string TdpCod { get; set; } = null!;

    public string? TdpDescr { get; set; }

    public string TdpDelLogica { get; set; } = null!;

    public string TdpTrmLgpd { get; set; } = null!;

    public string TdpCodTiss { get; set; } = null!;
}
