using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.ControleSinaisVitais
{
    /// <summary>
    /// Its key is the type and code together, so the same code may repeat under a different type.
    /// </summary>
    public class DTOAdpCcih
    {
        /// <summary>
        /// Tipo do Ato da CCIH [PK] [NOTNULL]
        /// </summary>
        public string AdpTipo { get; set; }

        /// <summary>
        /// Codigo do Ato [PK] [NOTNULL]
        /// </summary>
        public string AdpCod { get; set; }

        /// <summary>
        /// Descricao [NOTNULL]
        /// </summary>
        public string AdpNome { get; set; }
    }
}
