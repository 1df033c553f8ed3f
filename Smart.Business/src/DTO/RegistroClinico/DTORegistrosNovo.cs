/*
 * Has the same members as DTORegistrosFavoritos but is a separate type, so a mapping written for
 * one does not cover the other.
 */
using Smart.Data.Entidades;
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;

public class DTORegistrosNovo
{

    public string? SmkRot { get; set; }

    public string? SmkNome { get; set; }

    public string? SmkCod { get; set; }

    public string? SmkTipo { get; set; }

    public string? SmkLd { get; set; }

    public string? SmkIndSigiloso { get; set; }

}
