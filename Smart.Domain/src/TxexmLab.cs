namespace Smart.Domain.Entities;

/// <summary>
/// Nullable integer code paired with a description string, with no logic.
/// </summary>
public class TxexmLab
{
    public int? TxexmLabCod { get; set; }
    public string TxexmLabDescr { get; set; }
}
