namespace Smart.Domain.Entities;

/// <summary>
/// Required PasPac, PasHsp and PasNumOri, each defaulting to zero, with status and MatPadronizado
/// strings.
/// </summary>
public class Pas
{
    public string PasStatus { get; set; }
    public int PasPac { get; set; }
    public short PasHsp { get; set; }
    public short PasNumOri { get; set; }
    public string PasMatPadronizado { get; set; }
}
