using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Cdg
{
    /// <summary>
    /// Tipo decides where the block is shown: C as a menu tab, T as a generic table on the start
    /// page.
    /// </summary>
    public class DTOBunResumo
    {
        /// <summary>
        /// Código do Bloco por Unidades de Internação [PK] [NOTNULL]
        /// </summary>
        public string BunCod { get; set; }

        /// <summary>
        /// Descrição da pasta do Bloco por Unidades de Internação [NOTNULL]
        /// </summary>
        public string BunNome { get; set; }

        /// <summary>
        /// Ordem de exibição [NOTNULL]
        /// </summary>
        public decimal BunOrdem { get; set; }

        /// <summary>
        /// Status de utilização (A) Ativo, (I) Inativa [NOTNULL]
        /// </summary>
        public string BunStatus { get; set; }

        /// <summary>
        /// Tipo de Exibição (C) Aba no item de Menu, (T) Tabela Genérica na página inical [NOTNULL]
        /// </summary>
        public string BunTipo { get; set; }
    }
}
