using System;

namespace Smart.Business.DTO.Internacao
{
    /// <summary>
    /// DTO da tabela HSP
    /// </summary>
    public class DTOHsp
    {
        /// <summary>
        /// Número atendimento
        /// </summary>
        public int HspPac { get; set; }

        /// <summary>
        /// Número da Internação
        /// </summary>
        public short HspNum { get; set; }

        /// <summary>
        /// Status do Atendimento
        /// </summary>
        public string HspStat { get; set; }

        /// <summary>
        /// Data e hora da Entrada
        /// </summary>
        public DateTime HspDthre { get; set; }

        /// <summary>
        /// Tipo do Atendimento
        /// </summary>
        public string HspTipo { get; set; }

        /// <summary>
        /// Indicador de Tratamento da Internação
        /// </summary>
        public string HspTratInt { get; set; }

        /// <summary>
        /// Cód. do Médico
        /// </summary>
        public int HspMde { get; set; }

        /// <summary>
        /// Tipo da Alta
        /// </summary>
        public string HspTpa { get; set; }

        /// <summary>
        /// Cód. do Médico responsável pela alta
        /// </summary>
        public int? HspMda { get; set; }

        /// <summary>
        /// Data e hora da Alta
        /// </summary>
        public DateTime? HspDthra { get; set; }

        /// <summary>
        /// Condição de Alta do Paciente
        /// </summary>
        public string HspCondAlta { get; set; }
        
        /// <summary>
        /// Evasão Indesejada
        /// </summary>
        public string? HspEvasaoIndAtend { get; set; }

        /// <summary>
        /// Indicador Óbito
        /// </summary>
        public string? HspMotObito { get; set; }

        /// <summary>
        /// Indicador do convênio da internação
        /// </summary>
        public string HspCnv { get; set; }

        /// <summary>
        /// Nome Médico Alta
        /// </summary>
        public string PsvNome { get; set; }

        /// <summary>
        /// Motivo da Internação
        /// </summary>
        public string? MotivoInternacao { get; set; }

        /// <summary>
        /// Gih
        /// </summary>
        public string GihNumero { get; set; }

        /// <summary>
        /// Nome do Convenio
        /// </summary>
        public string CnvNome { get; set; }

        /// <summary>
        /// Nome do Status do Atendimento
        /// </summary>
        public string NomeStatus { get; set; }

        /// <summary>
        /// Nome do tipo de internação
        /// </summary>
        public string NomeTipo { get; set; }
    }
}
