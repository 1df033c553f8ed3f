/*
 * Code and optional name pair, used as an element of DTORclFiltro.TipoServico.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico
{
    public class DTOTipoServico
    {
        [Required]
        public string Codigo { get; set; } = null!;

        public string? Nome { get; set; }
    }
}
