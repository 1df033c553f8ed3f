/*
 * Holds one record of five plain properties with no logic: an int TdcMtvCod, a non-nullable string
 * TdcMtvDsc and three nullable strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.Orcamento;

 public class DTOMotivoDesconto
{
    public int TdcMtvCod { get; set; }
    public string TdcMtvDsc { get; set; }
    public string? TdcMtvCodExt { get; set; }
    public string? TdcMtvPago { get; set; }
    public string? TdcMtvEmp { get; set; }
}
