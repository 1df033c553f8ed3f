/*
 * Carries one exam registration record as plain settable properties with no logic. The code is a
 * decimal while most other fields are strings, and the three integer fields (ExmQtdeDef, psvCod,
 * FdlId) are all nullable.
 */
namespace Smart.Application.DTO.PedidoExame;

public class DTOExames
{
    /// <summary>
    /// The exam code is decimal rather than integer, so any lookups or comparisons against it must
    /// use decimal values.
    /// </summary>
    public decimal ExmCod { get; set; }
    public string ExmNome { get; set; }
    public string ExmTipo { get; set; }
    public string ExmSmkTipo { get; set; }
    public string ExmSmkCod { get; set; }
    public string ExmRot { get; set; }
    public string ExmIndLiberado { get; set; }
    public int? ExmQtdeDef { get; set; }
    public int? psvCod { get; set; }
    public string? ExmPedInterno { get; set; }
    public string? ExmCodConv { get; set; }
    public int? FdlId { get; set; }
    public string ExmNumAtd { get; set; }
    public string ExmSitEspCond { get; set; }
    public string ExmSitEspAmb { get; set; }
    public string ExmSitEspUti { get; set; }
    public string ExmSitEspInt { get; set; }
    public string ExmSitEspDoa { get; set; }
}
