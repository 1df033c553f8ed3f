using System.Collections.Generic;

namespace Smart.Business.DTO.Orcamento
{
    /// <summary>
    /// DTO do orçamento a ser cancelado
    /// </summary>
    public class DTOOrcamentoCancelar
    {
        /// <summary>
        /// Numero do orcamento
        /// </summary>
        public int OrpNum { get; set; }

        /// <summary>
        /// Sincronização com o Sistema Sigop
        /// </summary>
        public string? SincronizadoSigop { get; set; }

        /// <summary>
        /// Usuário
        /// </summary>
        public string Usuario { get; set; }

        /// <summary>
        /// Lista de itens do orçamento
        /// </summary>
        public List<DTOOrcamentoItem> dtoIops { get; set; }
    }
}
