/*
 * User filter values; UsrCod is a plain int that defaults to 0, while UsrPsv and the strings are
 * null when unset.
 */
namespace Smart.Application.DTO.Usuario;

public class DTOUsuarioFiltro
{
    public string? UsrLogin { get; set; }
    public int UsrCod { get; set; }
    public string? UsrGrp { get; set; }
    public string? UsrNome { get; set; }
    public int? UsrPsv { get; set; }

    public string? PsvNome { get; set; }


}
