/*
 * A nullable PsvCod paired with its PsvDescr text.
 */
namespace Smart.Application.DTO.OdontogramaMod;

public class DTOPsv
{
    public int? PsvCod { get; set; }
    public string PsvDescr { get; set; }
}
