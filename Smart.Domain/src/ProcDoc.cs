namespace Smart.Domain.Entities;

/// <summary>
/// Nullable integer code paired with a description string.
/// </summary>
public class ProcDoc
{
    public int? ProcDocCod { get; set; }
    public string ProcDocDescr { get; set; }
}
