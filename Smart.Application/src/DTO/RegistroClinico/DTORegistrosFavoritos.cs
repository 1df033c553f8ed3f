/*
 * Smk entry with SmkNome as the only non-nullable string; SmkRot, SmkCod, SmkTipo, SmkLd and
 * SmkIndSigiloso may be null.
 */
namespace Smart.Application.DTO.RegistroClinico;

public class DTORegistrosFavoritos
{
    public string? SmkRot { get; set; }
    public string SmkNome { get; set; }
    public string? SmkCod { get; set; }
    public string? SmkTipo { get; set; }
    public string? SmkLd { get; set; }
    public string? SmkIndSigiloso { get; set; }
}
