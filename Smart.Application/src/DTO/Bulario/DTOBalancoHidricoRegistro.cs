using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Bulario
{
    /// <summary>
    /// One fluid-balance entry, keyed by time, patient, admission and fluid.
    /// </summary>
    public class DTOBalancoHidricoRegistro
    {
        /// <summary>
        /// Data e Hora do Registro [PK]
        /// </summary>
        public DateTime? Dthr { get; set; }

        /// <summary>
        /// Codigo do Paciente (Udm_Num0) [PK] [NOTNULL]
        /// </summary>
        public int Pac { get; set; }

        /// <summary>
        /// Numero do Atendimento [PK] [NOTNULL]
        /// </summary>
        public short Hsp { get; set; }

        /// <summary>
        /// Codigo do material (Udm_Fras(177 - 4)) [PK] [NOTNULL]
        /// </summary>
        public string Liq { get; set; }

        /// <summary>
        /// Total Durante o Dia 
        /// </summary>
        public decimal? Tdia { get; set; }

        /// <summary>
        /// Total Administrado/Perda [NOTNULL]
        /// </summary>
        public decimal? Tot { get; set; }

        /// <summary>
        /// Tipo de Registro (R) Rotina, (M) Medicacao, (S) SMS, (T) Terapia Intrav [NOTNULL]
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Codigo da Administracao de Medicamentos (*) [NOTNULL]
        /// </summary>
        public decimal? CdeCod { get; set; }

        /// <summary>
        /// Observacoes
        /// </summary>
        public string Obs { get; set; }

        /// <summary>
        /// Tipo do Material [NOTNULL]
        /// </summary>
        public string LiqTipo { get; set; }

        /// <summary>
        /// Data/Hora da Inclusao (*) [NOTNULL]
        /// </summary>
        public DateTime? DthrReg { get; set; }

        /// <summary>
        /// Usuario (*) [NOTNULL]
        /// </summary>
        public string Usuario { get; set; }

        /// <summary>
        /// Indicador de Contabilizacao (S) Sim, (N) Nao [NOTNULL]
        /// </summary>
        public string IndContab { get; set; }

        /// <summary>
        /// Hemoderivado (S) Sim, (N) Nao [NOTNULL]
        /// </summary>
        public string IndSangue { get; set; }

        /// <summary>
        /// Informacoes (Obs)
        /// </summary>
        public string InfoObs { get; set; }

        /// <summary>
        /// Entrada Total
        /// </summary>
        public decimal? In { get; set; }

        /// <summary>
        /// Saida Total
        /// </summary>
        public decimal? Out { get; set; }

        /// <summary>
        /// Registro-esta como Oculto (o Ocultado recebe 'S') [NOTNULL]
        /// </summary>
        public string DelLogica { get; set; }

        /// <summary>
        /// Usuario que Apagou o Registro
        /// </summary>
        public string DelUsuario { get; set; }

        /// <summary>
        /// Data/Hora que o Registro Foi Apagado
        /// </summary>
        public DateTime? DelDthr { get; set; }

        /// <summary>
        /// Alfanumerico da Administracao de Medicamentos (*) [NOTNULL]
        /// </summary>
        public string AlfNum { get; set; }
        /// <summary>
        /// Text forms of the output and input totals.
        /// </summary>
        public string OutAlfaNum { get; set; }
        public string InAlfaNum { get; set; }
    }
}
