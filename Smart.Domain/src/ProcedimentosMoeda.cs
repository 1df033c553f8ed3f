namespace Smart.Domain.Entities;

/// <summary>
/// Nullable ProcCod with status, description and price, the price kept as a string.
/// </summary>
public class ProcedimentosMoeda
{
    public int? ProcCod { get; set; }
    public string ProcMoeStatus { get; set; }
    public string ProcMoeDescr { get; set; }
    public string ProcMoePreco { get; set; }
}
