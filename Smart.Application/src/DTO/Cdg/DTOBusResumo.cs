using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Cdg
{
    public class DTOBusResumo
    {
        /// <summary>
        /// Código do bloco unidade setor [PK] [NOTNULL]
        /// </summary>
        public string BusCod { get; set; }

        /// <summary>
        /// Descrição bloco unidade setor [NOTNULL]
        /// </summary>
        public string BusNome { get; set; }

        /// <summary>
        /// Ordem de exibição [NOTNULL]
        /// </summary>
        public decimal BusOrdem { get; set; }

        /// <summary>
        /// Status de utilização (A) Ativo, (I) Inativo [NOTNULL]
        /// </summary>
        public string BusStatus { get; set; }

        /// <summary>
        /// Qtd. de dias em relação à data atual para montar a Q. Avaliação na tabela SAE_AVALIACAO (*1) [NOTNULL]
        /// </summary>
        public decimal BusQtDia { get; set; }
    }
}
