/*
 * Code and optional name pair, used as an element of DTORclFiltro.TipoClassificacao.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico;

public class DTOTipoClassificacao
{
    [Required]
    public string Codigo { get; set; } = null!;

    public string? Nome { get; set; }
}
