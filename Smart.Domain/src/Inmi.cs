/*
 * Holds six string fields, InmDvdBviCod through InmSevImd, as raw text with no parsing.
 */
namespace Smart.Domain.Entities;

public class Inmi
{
    public string InmDvdBviCod { get; set; }
    public string InmDvdrBviCod { get; set; }
    public string InmSitCod { get; set; }
    public string InmTipCod { get; set; }
    public string InmIni { get; set; }
    public string InmSevImd { get; set; }
}
