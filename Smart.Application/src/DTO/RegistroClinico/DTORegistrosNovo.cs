/*
 * Field for field the same shape as DTORegistrosFavoritos, with SmkNome the only non-nullable
 * string.
 */
namespace Smart.Application.DTO.RegistroClinico;

public class DTORegistrosNovo
{
    public string? SmkRot { get; set; }
    public string SmkNome { get; set; }
    public string? SmkCod { get; set; }
    public string? SmkTipo { get; set; }
    public string? SmkLd { get; set; }
    public string? SmkIndSigiloso { get; set; }
}
