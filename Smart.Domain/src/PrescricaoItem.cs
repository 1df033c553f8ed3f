namespace Smart.Domain.Entities;

/// <summary>
/// Required decimal PrisConsumo, defaulting to zero, nullable Hsp and Pac codes, and two strings.
/// </summary>
public class PrescricaoItem
{
    public string PrisPatCod { get; set; }
    public int? PrisHspCod { get; set; }
    public int? PrisPacCod { get; set; }
    public string PresSituacao { get; set; }
    public decimal PrisConsumo { get; set; }
}
