namespace Smart.Domain.Entities;

/// <summary>
/// TemLet string, nullable TemNum and TemTemDscCod, and a TemDscr string.
/// </summary>
public class Temp
{
    public string TemLet { get; set; }
    public int? TemNum { get; set; }
    public int? TemTemDscCod { get; set; }
    public string TemDscr { get; set; }
}
