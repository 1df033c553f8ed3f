/*
 * Code-and-name pair in which Codigo is [Required] and Nome may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Application.DTO.RegistroClinico;

public class DTOTipoServico
{
    [Required]
    public string Codigo { get; set; }
    public string? Nome { get; set; }
}
