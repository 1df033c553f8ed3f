/*
 * Same Smk shape as DTORegistrosFavoritos but without SmkLd; only SmkNome is non-nullable.
 */
namespace Smart.Application.DTO.RegistroClinico;

public class DTORegistrosMaisUsados
{
    public string? SmkRot { get; set; }
    public string SmkNome { get; set; }
    public string? SmkCod { get; set; }
    public string? SmkTipo { get; set; }
    public string? SmkIndSigiloso { get; set; }
}
