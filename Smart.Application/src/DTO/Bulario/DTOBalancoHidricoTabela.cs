using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Bulario
{
    /// <summary>
    /// Row of the fluid-balance table grid for one fluid and time.
    /// </summary>
    public class DTOBalancoHidricoTabela
    {
        /// <summary>
        /// Chave: Codigo do paciente (UDM_NUM0)[PK][NOTNULL]
        /// </summary>
        public int Pac { get; set; }

        /// <summary>
        /// Chave: Numero de internacao / atendimento [PK][NOTNULL]
        /// </summary>
        public int Hsp { get; set; }

        /// <summary>
        /// Chave: Codigo do liquido.Referencia ao UDM_FRAS (177-4)[PK][NOTNULL]
        /// </summary>
        public string Liq { get; set; }

        /// <summary>
        /// Chave: Data e hora do registro[PK][NOTNULL]
        /// </summary>
        public DateTime Dthr { get; set; }

        /// <summary>
        /// Total do dia do liquido
        /// </summary>
        public decimal Qtde { get; set; }

        /// <summary>
        /// Entrada total
        /// </summary>
        public decimal? In { get; set; }

        /// <summary>
        /// Saida total
        /// </summary>
        public decimal? Out { get; set; }

        /// <summary>
        /// Descricao do liquido
        /// </summary>
        public string LiqDescr { get; set; }
        public string IndSangue { get; set; }
        public string Obs { get; set; }
        public string LiqTipo { get; set; }
        public string InfoObs { get; set; }
        public string Usuario { get; set; }
    }
}
