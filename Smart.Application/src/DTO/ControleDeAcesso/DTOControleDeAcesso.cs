/*
 * Holds a function code and a nullable autorizado flag that can be true, false or unset.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.ControleDeAcesso
{
    public class DTOControleDeAcesso
    {
        public string FncCod { get; set; } // Chave
        public bool? autorizado { get; set; }
    }
}
