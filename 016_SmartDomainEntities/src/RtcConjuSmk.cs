namespace Smart.Domain.Entities;

/// <summary>
/// Procedure code in a restriction set, held in RtcConjuSmk1.
/// </summary>
public class RtcConjuSmk
{
    public int RtcConjuSmkId { get; set; }

    public int RtcConjuId { get; set; }

    public string RtcConjuSmk1 { get; set; } = null!;
}
