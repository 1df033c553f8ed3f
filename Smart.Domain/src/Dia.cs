/*
 * Holds seven settable fields: three int?, one DateTime? and three strings, with no logic.
 */
namespace Smart.Domain.Entities;

public class Dia
{
    public int? DiaPacReg { get; set; }
    public DateTime? DiaDth { get; set; }
    public string DiaCidCod { get; set; }
    public string DiaLet { get; set; }
    public int? DiaNum { get; set; }
    public string DiaPevExt { get; set; }
    public int? DiaPevNum { get; set; }
}
