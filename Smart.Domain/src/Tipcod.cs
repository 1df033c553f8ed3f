namespace Smart.Domain.Entities;

/// <summary>
/// Two strings, TipCod and TipCodigo, both raw text with no parsing.
/// </summary>
public class Tipcod
{
    public string TipCod { get; set; }
    public string TipCodigo { get; set; }
}
