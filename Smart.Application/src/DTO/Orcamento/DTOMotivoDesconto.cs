/*
 * Holds an integer TdcMtvCod and four optional string fields.
 */
namespace Smart.Application.DTO.Orcamento;

public class DTOMotivoDesconto
{
    public int TdcMtvCod { get; set; }

    public string? TdcMtvDsc { get; set; }

    public string? TdcMtvCodExt { get; set; }

    public string? TdcMtvPago { get; set; }

    public string? TdcMtvEmp { get; set; }
}
