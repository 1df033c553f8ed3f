/*
 * User search fields. UsrCod is a plain int, so an omitted value becomes 0 instead of null.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.Usuario;

public class DTOUsuarioFiltro
{
    public string? UsrLogin { get; set; }
    public int UsrCod { get; set; }
    public string? UsrGrp { get; set; }
    public string? UsrNome { get; set; }
    public int? UsrPsv { get; set; }
    public string? PsvNome { get; set; }
}
