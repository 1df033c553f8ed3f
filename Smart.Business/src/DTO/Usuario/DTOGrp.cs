/*
 * Group code and description together with GrpDelLogica and UsrLogin, all as optional strings.
 */
using Smart.Business.DTO.Mnemonico;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.Usuario;

public class DTOGrp
{
    public string? GrpCod { get; set; }
    public string? GrpDescr { get; set; }

    public string? GrpDelLogica { get; set; }

    public string? UsrLogin { get; set; }
}
