namespace Smart.Domain.Entities;

/// <summary>
/// Seven strings, OptipTicket through OptipTicket4 plus OptipContext, OptipRegra and
/// OptipInteracao, all kept as raw text.
/// </summary>
public class Optip
{
    public string OptipTicket { get; set; }
    public string OptipContext { get; set; }
    public string OptipRegra { get; set; }
    public string OptipInteracao { get; set; }
    public string OptipTicket2 { get; set; }
    public string OptipTicket3 { get; set; }
    public string OptipTicket4 { get; set; }
}
