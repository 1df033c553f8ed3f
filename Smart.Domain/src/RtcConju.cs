/*
 * Holds one RtcConju row. RtcConjuPrt has the same members except RtcConjuBloq, and RtcConjuSmk
 * and both Restricao classes carry its RtcConjuId.
 */
namespace Smart.Domain.Entities;

public class RtcConju
{
    public int RtcConjuId { get; set; }

    public string RtcConjuProfissional { get; set; } = null!;

    public string? RtcConjuDentes { get; set; }

    public int? RtcConjuArcada { get; set; }

    public int? RtcConjuHemiarco { get; set; }

    public int? RtcConjuSextante { get; set; }

    public int? RtcConjuLocal { get; set; }

    public string? RtcConjuBloq { get; set; }

    public string? RtcConjuAtivo { get; set; }
}
