/*
 * Holds one RtcConjuPrt row with the same members as RtcConju except RtcConjuBloq, so copying from
 * RtcConju into this type drops that one value.
 */
namespace Smart.Domain.Entities;

public class RtcConjuPrt
{
    public int RtcConjuId { get; set; }

    public string RtcConjuProfissional { get; set; } = null!;

    public string? RtcConjuDentes { get; set; }

    public int? RtcConjuArcada { get; set; }

    public int? RtcConjuHemiarco { get; set; }

    public int? RtcConjuSextante { get; set; }

    public int? RtcConjuLocal { get; set; }

    public string? RtcConjuAtivo { get; set; }
}
