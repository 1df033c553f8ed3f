using System;

namespace Smart.Business.DTO.FilaDeEspera
{
    /// <summary>
    /// Classe base da lista do profissional desejado da fila
    /// </summary>
    public class DTOFilaDeEsperaListaPsv
    {
        /// <summary>
        /// Código do PSV
        /// </summary>
        public int PsvCod {get;set;}

        /// <summary>
        /// Nome do profissional que esta na fila
        /// </summary>
        public string PsvFilaNome { get; set; }

        /// <summary>
        /// Nome
        /// </summary>
        public string PsvNome { get; set; }

        /// <summary>
        /// Apelido do profissional de saúde
        /// </summary>
        public string PsvApel { get; set; }

        /// <summary>
        /// CRM
        /// </summary>
        public Nullable<decimal> PsvCrm { get; set; }
    }
}
