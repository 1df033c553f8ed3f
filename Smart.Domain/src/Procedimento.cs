namespace Smart.Domain.Entities;

/// <summary>
/// Nullable ProcCod linked to TprProcCod, the key TipoProcedimento also carries.
/// </summary>
public class Procedimento
{
    public int? ProcCod { get; set; }
    public int? TprProcCod { get; set; }
}
