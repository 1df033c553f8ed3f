/*
 * Describes a booking exchange: DTOAgenda carries the patient (the paciente type shared with the
 * budget DTO), a series and number pair, a list of agendamento entries and the acao that produced
 * it, and each entry can nest a tempo block. Every member is nullable, so absent values stay null
 * instead of taking defaults.
 */
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.VelvibexConnect
{
    public class DTOAgenda
    {
        public paciente? paciente { get; set; }
        public string? agendamentoSerie { get; set; }
        public string? agendamentoNumero { get; set; }
        public List<agendamento>? agendamento { get; set; }
        public acao? acao { get; set; }

    }
    public class agendamento
    {
        public string? agendamentoCodigo { get; set; }
        /// <summary>
        /// Start and end are DateTime values, unlike the tempo and acao times, which stay as text.
        /// </summary>
        public DateTime? dataHoraInicial { get; set; }
        public DateTime? dataHoraFinal { get; set; }
        public string? tipoModalidade { get; set; }
        public string? tipoAtendimento { get; set; }

        public string? tipoEmergencia { get; set; }
        public string? tipoEmergenciaObservacao { get; set; }
        /// <summary>
        /// encaixe is text rather than bool, so callers must compare strings to read it.
        /// </summary>
        public string? encaixe { get; set; }
        public string? status { get; set; }
        public string? observacao { get; set; }
        public string? classeTipo { get; set; }
        public string? classeCodigo { get; set; }
        public string? classeNome { get; set; }
        public string? servicoCodigo { get; set; }
        public string? servicoNome { get; set; }

        public string? categoriaCodigo { get; set; }

        public string? categoriaNome { get; set; }

        public string? prestadorCodigo { get; set; }
        public string? prestadorNome { get; set; }
        public string? prestadorNumeroConselho { get; set; }
        public string? prestadorConselho { get; set; }
        public string? prestadorEstadoConselho { get; set; }
        public string? convenioCodigo { get; set; }
        public string? convenioNome { get; set; }
        public string? planoCodigo { get; set; }
        public string? planoNome { get; set; }
        public string? projeto { get; set; }
        public string? unidadeCodigo { get; set; }
        public string? unidadeNome { get; set; }
        public string? setorCodigo { get; set; }
        public string? setorNome { get; set; }
        public string? localCodigo { get; set; }
        public string? localNome { get; set; }
        /// <summary>
        /// The atendimento series and number are text here, while the budget DTO holds the same
        /// pair as short? and int?.
        /// </summary>
        public string? atendimentoSerie { get; set; }
        public string? atendimentoNumero { get; set; }
        public tempo? tempo { get; set; }


    }

    /// <summary>
    /// Keeps the provider's start, end and total time as unparsed strings, so their format is
    /// whatever the producer writes.
    /// </summary>
    public class tempo
    {
        public string? prestadorCodigo { get; set; }
        public string? prestadorNome { get; set; }
        public string? prestadorInicio { get; set; }
        public string? prestadorFinal { get; set; }
        public string? prestadorTempoTotal { get; set; }
    }

    /// <summary>
    /// The action taken on the booking and the user who took it; the date is text, not a DateTime.
    /// </summary>
    public class acao
    {
        public string? tipo { get; set; }
        public string? data { get; set; }
        public string? nome { get; set; }
        public string? cpf { get; set; }
        public string? user { get; set; }
        public string? email { get; set; }
    }
}
