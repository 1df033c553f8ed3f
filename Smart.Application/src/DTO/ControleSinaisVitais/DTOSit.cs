using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.ControleSinaisVitais
{
    /// <summary>
    /// A bed situation lookup; the code is the key and the name is required.
    /// </summary>
    public class DTOSit
    {
        /// <summary>
        /// Codigo da Situacao da cama [PK]
        /// </summary>
        public string SitCod { get; set; }

        /// <summary>
        /// Nome [NOTNULL]
        /// </summary>
        public string SitNome { get; set; }
    }
}
