namespace Smart.Domain.Entities;

/// <summary>
/// Nullable PrvNum with a description; Ina also carries a PrvNum.
/// </summary>
public class Prv
{
    public int? PrvNum { get; set; }
    public string PrvDscr { get; set; }
}
