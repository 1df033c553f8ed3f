namespace Smart.Domain.Entities;

/// <summary>
/// Nullable integer code paired with a sigla string, with no logic.
/// </summary>
public class ProcedimentosTipo
{
    public int? ProcedTipoCod { get; set; }
    public string ProcedTipoSigla { get; set; }
}
