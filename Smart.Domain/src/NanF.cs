/*
 * Holds a NanFNanCod string paired with a NanFSeq integer and an optional NanFDescr.
 */
namespace Smart.Domain.Entities;

public partial class NanF
{
    public string NanFNanCod { get; set; } = null!;

    public int NanFSeq { get; set; }

    public string? NanFDescr { get; set; }
}
