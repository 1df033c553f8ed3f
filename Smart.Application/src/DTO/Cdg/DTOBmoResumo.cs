using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Cdg
{
    /// <summary>
    /// Decimal order is compared numerically, so 10 sorts after 9.
    /// </summary>
    public class DTOBmoResumo
    {
        /// <summary>
        /// Código do bloco micro [PK] [NOTNULL]
        /// </summary>
        public string BmoCod { get; set; }

        /// <summary>
        /// Descrição do bloco micro [NOTNULL]
        /// </summary>
        public string BmoNome { get; set; }

        /// <summary>
        /// Ordem de exibição [NOTNULL]
        /// </summary>
        public decimal BmoOrdem { get; set; }
    }
}
