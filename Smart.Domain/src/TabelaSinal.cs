namespace Smart.Domain.Entities;

/// <summary>
/// Required Posicao defaulting to zero, nullable TipoDenteCod, and a NomeTapinha string.
/// </summary>
public class TabelaSinal
{
    public int? TipoDenteCod { get; set; }
    public int Posicao { get; set; }
    public string NomeTapinha { get; set; }
}
