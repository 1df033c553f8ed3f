/*
 * Entity for the dpv table, linking a Dpr to external and internal codes for each DpvEmpCod.
 */
namespace Smart.Database.Models;

public class Dpv
{
    public string DpvDprCod { get; set; } = null!;

    public string DpvCodExterno { get; set; } = null!;

    public string DpvCodInterno { get; set; } = null!;

    public string DpvDprIntBkoCodigo { get; set; } = null!;

    public int DpvEmpCod { get; set; }

    public virtual Dpr Dpr { get; set; } = null!;
}
