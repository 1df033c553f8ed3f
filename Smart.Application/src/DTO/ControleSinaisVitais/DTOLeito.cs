using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.ControleSinaisVitais
{
    /// <summary>
    /// A bed with its own name and its sector name (StrNome).
    /// </summary>
    public class DTOLeito
    {
        /// <summary>
        /// Codigo do Leito [PK]
        /// </summary>
        public string LocCod { get; set; }

        /// <summary>
        /// Nome do Leito
        /// </summary>
        public string LocNome { get; set; }
        /// <summary>
        /// Not part of the bed key.
        /// </summary>
        public string StrNome { get; set; }
    }
}
