/*
 * Wraps one Codigo and is used as an element of DTORclFiltro.Prestador.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;

public class DTORegistroPrestador
{
    [Required]
    public int Codigo { get; set; }
}
