/*
 * Carries a dental treatment record: DTOOdontologiaVelvibexConnect holds patient, plan and status
 * header data and a list of DTOOdontologiaTratamento entries. Each entry lists faces as strings
 * and nests DTOOdontologiaResultado attribute, value and code triples. Dates throughout are
 * strings, while codes and numbers are mostly ints that read as 0 when unset.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.VelvibexConnect
{
    public class DTOOdontologiaVelvibexConnect
    {
        public int idTratamento { get; set; }
        public int pacienteCodigo { get; set; }
        public string? pacienteNome { get; set; }
        public string? dataDocumento { get; set; }
        public string? dataEncerramento { get; set; }
        public string? status { get; set; }
        public int planoPrestadorCodigo { get; set; }
        public string? planoPrestadorNome { get; set; }
        /// <summary>
        /// These indicators are ints, not bools, so callers test the value rather than a flag.
        /// </summary>
        public int possuiAparelho { get; set; }
        public int possuiContencao { get; set; }
        public int proteseTotalSuperior { get; set; }
        public int proteseTotalnferior { get; set; }
        public int deciduo { get; set; }

        public List<DTOOdontologiaTratamento>? tratamento { get; set; }

    }
    public class DTOOdontologiaTratamento
    {
        public string? tratamentoDataCadastro { get; set; }
        public string? tratamentoDataExecucao { get; set; }
        /// <summary>
        /// The tooth is an int here, whereas the budget item's itemDenteSelecionado is a string.
        /// </summary>
        public int tratamentoDente { get; set; }
        public string? tratamentoLocal { get; set; }
        public string? tratamentoStatus { get; set; }
        public string? classeTipo { get; set; }
        public string? classeCodigo { get; set; }
        public string? classeNome { get; set; }
        public string? servicoCodigo { get; set; }
        public string? servicoNome { get; set; }
        public string? categoriaNome { get; set; }
        public string? categoriaCodigo { get; set; }
        public int atendimentoSerie { get; set; }
        public int atendimentoNumero { get; set; }
        public string? atendimentoData { get; set; }
        /// <summary>
        /// Only these two links are nullable; the series, number and prestador codes fall back to 0
        /// when missing.
        /// </summary>
        public int? agendamentoCodigo { get; set; }
        public int? orcamentoCodigo { get; set; }
        public int prestadorCodigo { get; set; }
        public string? prestadorNome { get; set; }
        public string? documentoData { get; set; }
        public int documentoSerie { get; set; }
        public int documentoNumero { get; set; }
        public string? documentoStatus { get; set; }

        public List<string>? faces { get; set; }

        public List<DTOOdontologiaResultado>? resultado { get; set; }
        /// <summary>
        /// Held as a plain string; no member here decodes it.
        /// </summary>
        public string? base64 { get; set; }

    }
    public class DTOOdontologiaResultado
    {
        public string? atributo { get; set; }
        public string? valor { get; set; }
        public string? codigo { get; set; }

    }
}
