/*
 * Flat Smk row of six optional strings. DTORegistrosNovo has the same members, and
 * DTORegistrosMaisUsados has all of them except SmkLd.
 */
using Smart.Data.Entidades;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;

public class DTORegistrosFavoritos
{

    public string? SmkRot { get; set; }

    public string? SmkNome { get; set; }

    public string? SmkCod { get; set; }

    public string? SmkTipo { get; set; }

    public string? SmkLd { get; set; }

    public string? SmkIndSigiloso { get; set; }

}
