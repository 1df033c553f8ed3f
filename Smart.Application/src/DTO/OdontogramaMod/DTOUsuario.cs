/*
 * A nullable user code paired with the user name.
 */
namespace Smart.Application.DTO.OdontogramaMod;

public class DTOUsuario
{
    public int? UsuCod { get; set; }
    public string UsuNome { get; set; }
}
