namespace Smart.Domain.Entities;

/// <summary>
/// Nullable TprProcCod with a description; Procedimento carries the same code.
/// </summary>
public class TipoProcedimento
{
    public int? TprProcCod { get; set; }
    public string TprProcDescr { get; set; }
}
