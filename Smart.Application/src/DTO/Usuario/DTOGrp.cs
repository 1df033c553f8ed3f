/*
 * GrpCod, GrpDescr and GrpDelLogica together with a UsrLogin, all nullable.
 */
namespace Smart.Application.DTO.Usuario;

public class DTOGrp
{
    public string? GrpCod { get; set; }
    public string? GrpDescr { get; set; }
    public string? GrpDelLogica { get; set; }

    public string? UsrLogin { get; set; }
}
