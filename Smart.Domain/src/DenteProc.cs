/*
 * Holds three nullable int fields with no logic.
 */
namespace Smart.Domain.Entities;

public class DenteProc
{
    public int? DenteCod { get; set; }
    public int? ProcedTipoCod { get; set; }
    public int? FaceCod { get; set; }
}
