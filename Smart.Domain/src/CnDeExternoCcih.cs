/*
 * Holds three string fields, all null until assigned.
 */
namespace Smart.Domain.Entities;

public class CnDeExternoCcih
{
    public string CndeexExterno { get; set; }
    public string CndeexAtivoInativoAll { get; set; }
    public string CndeexEq { get; set; }
}
