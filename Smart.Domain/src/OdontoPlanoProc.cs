namespace Smart.Domain.Entities;

/// <summary>
/// Required PlanoCod plus nullable ProcCod, ProcDocCod and OdontoCod, five nullable location codes
/// (DenteCod, RaizCod, ArcadaCod, HemiarcoCod, SextanteCod), a nullable ProcedimentoExterno flag
/// and three strings. PlanoCod defaults to zero when unset.
/// </summary>
public class OdontoPlanoProc
{
    public int PlanoCod { get; set; }
    public int? ProcCod { get; set; }
    public int? ProcDocCod { get; set; }
    public int? OdontoCod { get; set; }
    public int? DenteCod { get; set; }
    public int? RaizCod { get; set; }
    public int? ArcadaCod { get; set; }
    public int? HemiarcoCod { get; set; }
    public int? SextanteCod { get; set; }
    public bool? ProcedimentoExterno { get; set; }
    public string Outros { get; set; }
    public string OutrosTexto { get; set; }
    public string OrcamentoPlano { get; set; }
}
