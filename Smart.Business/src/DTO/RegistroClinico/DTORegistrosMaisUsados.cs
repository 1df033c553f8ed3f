/*
 * Same Smk row shape as DTORegistrosFavoritos without SmkLd, made of five optional strings.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;

public class DTORegistrosMaisUsados
{
    public string? SmkRot { get; set; }

    public string? SmkNome { get; set; }

    public string? SmkCod { get; set; }

    public string? SmkTipo { get; set; }

    public string? SmkIndSigiloso { get; set; }
}
