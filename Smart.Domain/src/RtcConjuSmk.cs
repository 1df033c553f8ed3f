/*
 * Holds one RtcConjuSmk row: its id, the RtcConjuId it shares with RtcConju, the string
 * RtcConjuSmk1, and optional Odonto and Conju values. RtcConjuSmk1 is null until set.
 */
namespace Smart.Domain.Entities;

public class RtcConjuSmk
{
    public int RtcConjuSmkId { get; set; }

    public int RtcConjuId { get; set; }

    public string RtcConjuSmk1 { get; set; } = null!;
    public int? OdontoDente { get; set; }
    public string ConjuSetor { get; set; }
    public int? ConjuLocal { get; set; }
    public string ConjuAtivo { get; set; }
    public int? Denominador { get; set; }
    public int? OdontoArcada { get; set; }
    public int? OdontoHemiarco { get; set; }
    public int? OdontoSextante { get; set; }
}
