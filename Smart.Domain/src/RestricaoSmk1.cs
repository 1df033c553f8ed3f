/*
 * Holds one RestricaoSmk1 row: the three members of RestricaoSmk2 plus six nullable ints, five of
 * which RtcConjuSmk also has.
 */
namespace Smart.Domain.Entities;

public class RestricaoSmk1
{
    public int RtcConjuSmkId { get; set; }

    public int RtcConjuId { get; set; }

    public string RtcConjuSmk { get; set; } = null!;
    public int? OdontoDente { get; set; }
    public int? Denominador { get; set; }
    public int? OdontoArcada { get; set; }
    public int? OdontoHemiarco { get; set; }
    public int? OdontoSextante { get; set; }
    public int? OdontoLocal { get; set; }
}
