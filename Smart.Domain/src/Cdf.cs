/*
 * Cdf pairs a required int CdfPsvCod with a required string pair shaped like CidTip and CidCod in
 * Cid.
 */
namespace Smart.Domain.Entities;

public partial class Cdf
{
    public int CdfPsvCod { get; set; }

    public string CdfCidTip { get; set; } = null!;

    public string CdfCidCod { get; set; } = null!;
}
