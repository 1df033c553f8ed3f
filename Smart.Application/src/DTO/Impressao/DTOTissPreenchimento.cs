/*
 * Tiss form data mostly mirroring the Tiss-prefixed members of DTOImpressaoOpcao without the
 * prefix, with UsaQuimioterapico and PrevisaoOpme as plain bools and a list of
 * DTOEspecialidadeTiss in place of a single CBO string.
 */
namespace Smart.Application.DTO.Impressao
{
    public class DTOTissPreenchimento
    {
        public string? NumeroGuia { get; set; }
        public string? Carater { get; set; }
        public string? GuiaPrincipal { get; set; }
        public string? TipoAtendimento { get; set; }
        public string? TipoSaida { get; set; }
        public string? TipoDoenca { get; set; }
        public int? TempoDoenca { get; set; }
        public string? EscalaDoenca { get; set; }
        public int? TipoAcidente { get; set; }
        public string? IndicacaoClinica { get; set; }
        public string? Observacao { get; set; }
        /// <summary>
        /// Plain bool, so an unset value reads false rather than null.
        /// </summary>
        public bool UsaQuimioterapico { get; set; }
        public string? CidCod { get; set; }

        public string? TipoInternacao { get; set; }
        public string? RegimeInternacao { get; set; }
        public int? QtdDiariasSolicitadas { get; set; }
        public DateTime? DataSugeridaInternacao { get; set; }
        /// <summary>
        /// Defaults to false and has no counterpart in DTOImpressaoOpcao.
        /// </summary>
        public bool PrevisaoOpme { get; set; } = false;

        public string? UnidadeExecutante { get; set; }
        public string? CodOperExecutante { get; set; }

        /// <summary>
        /// The collection expression starts Especialidades as an empty list, so callers can add
        /// items without a null check.
        /// </summary>
        public List<DTOEspecialidadeTiss> Especialidades { get; set; } = [];
    }
}
