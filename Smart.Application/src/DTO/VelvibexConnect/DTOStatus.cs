/*
 * A status event: a date-time as text, a code and the user's name.
 */
namespace Smart.Application.DTO.VelvibexConnect;

public class DTOStatus
{
    public string dataHora { get; set; }
    public string codigo { get; set; }
    public string nomeUsuario { get; set; }
}
