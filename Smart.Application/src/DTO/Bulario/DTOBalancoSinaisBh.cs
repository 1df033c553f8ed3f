using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Bulario
{
    /// <summary>
    /// Fluid-balance row joined with the vital signs taken at the same time.
    /// </summary>
    public class DTOBalancoSinaisBh
    {
        /// <summary>
        /// Codigo do Paciente (Udm_Num1) [PK] [NOTNULL]
        /// </summary>
        public int Pac { get; set; }

        /// <summary>
        /// Numero do Atendimento [PK] [NOTNULL]
        /// </summary>
        public int Hsp { get; set; }

        /// <summary>
        /// Material [PK] [NOTNULL]
        /// </summary>
        public string Liq { get; set; }

        /// <summary>
        /// Data/Hora [PK] [NOTNULL]
        /// </summary>
        public DateTime Dthr { get; set; }

        /// <summary>
        /// Total Durante o Dia [NOTNULL]
        /// </summary>
        public decimal Qtde { get; set; }

        /// <summary>
        /// Descricao do Material [NOTNULL]
        /// </summary>
        public string LiqDescr { get; set; }

        /// <summary>
        /// Hemoderivado (S) Sim, (N) Nao [NOTNULL]
        /// </summary>
        public string IndSangue { get; set; }

        /// <summary>
        /// Observacoes
        /// </summary>
        public string Obs { get; set; }

        /// <summary>
        /// Tipo do Material [NOTNULL]
        /// </summary>
        public string LiqTipo { get; set; }
        public string InfoObs { get; set; }
        /// <summary>
        /// Vital-sign columns are nullable; null means nothing recorded at that time.
        /// </summary>
        public decimal? T { get; set; }
        public decimal? Fc { get; set; }
        public decimal? Fr { get; set; }
        public decimal? Tas { get; set; }
        public decimal? Tad { get; set; }
        public decimal? Pam { get; set; }
        public decimal? Sato2 { get; set; }
        public decimal? Pvc { get; set; }
    }
}
