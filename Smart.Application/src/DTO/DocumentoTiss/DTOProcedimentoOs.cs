/*
 * Three optional strings, SmkTipo, SmkCod and SmkDescr, with no logic.
 */
namespace Smart.Application.DTO.DocumentoTiss;

public class DTOProcedimentoOs
{
    public string? SmkTipo { get; set; }
    public string? SmkCod { get; set; }
    public string? SmkDescr { get; set; }
}
