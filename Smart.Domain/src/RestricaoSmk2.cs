/*
 * Holds one RestricaoSmk2 row: two int ids and a string that is null until set.
 */
namespace Smart.Domain.Entities;

public class RestricaoSmk2
{
    public int RtcConjuSmkId { get; set; }

    public int RtcConjuId { get; set; }

    public string RtcConjuSmk { get; set; } = null!;
}
