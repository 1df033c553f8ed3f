/*
 * One row of a queue listing: arrival, marked and service times, integer wait, elapsed and service
 * durations, sector, patient, convênio and professional display fields, status, call count and
 * ordering, then a group block and Agen-prefixed fields.
 */
using System;

namespace Smart.Application.DTO.FilaDeEspera
{
    public class DTOFilaDeEsperaListaFila
    {
        public string FleSenha { get; set; }
        public DateTime FleDthrChegada { get; set; }
        /// <summary>
        /// FleTempoEspera, FleTempoDecorrido and FleTempoAtendimento are plain ints with no unit
        /// given here; zero when unset.
        /// </summary>
        public int FleTempoEspera { get; set; }
        public int FleTempoDecorrido { get; set; }
        public DateTime? FleDthrMarcada { get; set; }
        public DateTime? FleDthrAtendimento { get; set; }
        public int FleTempoAtendimento { get; set; }
        public string FleStrCod { get; set; }
        public string FleStrNome { get; set; }
        public int PacReg { get; set; }
        public string PacNome { get; set; }
        public string ConvNome { get; set; }
        /// <summary>
        /// PacPront is nullable while PacReg and PacIdade are not, so those two read zero when
        /// unset.
        /// </summary>
        public int? PacPront { get; set; }
        public string PacSexo { get; set; }
        public int PacIdade { get; set; }
        public string FleLocal { get; set; }
        public string FleCor { get; set; }
        public string FleProcedimento { get; set; }
        public int PsvCod { get; set; }
        public string PsvApelResp { get; set; }
        public string FleStatus { get; set; }
        public string FleObsPsv { get; set; }
        public string FleMflRetorno { get; set; }
        public DateTime? FleDthrChegadaInicial { get; set; }
        public string FleObs { get; set; }
        public int QtdeChamada { get; set; }
        public string FlePreferencial { get; set; }
        /// <summary>
        /// Decimal like FleOrdem in DTOFilaDeEspera, so an order value moves between the two types
        /// without conversion.
        /// </summary>
        public decimal FleOrdem { get; set; }

        // Novo campo para indicar se o paciente está em teleconsulta
        public bool IndTeleconsulta { get; set; }
        /// <summary>
        /// DthrGrupo is nullable, so rows with no group time stay null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DthrGrupo { get; set; }
        public string AgdDescrGrupo { get; set; }
        public string Agrupamento { get; set; }
        public int? AgenValCod { get; set; }
        public string AgenReg { get; set; }
        public int? AgenQtdeExecutada { get; set; }
        public int? AgenQtdeProgramada { get; set; }
        public string AgenLoc { get; set; }
        public string UsrLogin { get; set; }
        /// <summary>
        /// AgenDthrIni is non-nullable while AgenDtipo is nullable, so an unset AgenDthrIni reads
        /// as DateTime.MinValue.
        /// </summary>
        public DateTime AgenDthrIni { get; set; }
        public int? AgenPac { get; set; }
        /// <summary>
        /// AgenConf and AgenCancel are ints, not bools, so readers compare their numeric value.
        /// </summary>
        public int AgenConf { get; set; }
        public int AgenCancel { get; set; }
        public DateTime? AgenDtipo { get; set; }
    }
}
