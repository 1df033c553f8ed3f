/*
 * Option set for one print request: nullable bools named with Imprimir, Receita and Separar, a
 * TipoImpressaoPedido string, then Tiss-prefixed fields. Every member is nullable, so null means
 * the caller gave no value.
 */
using System;

namespace Smart.Application.DTO.Impressao
{
    public class DTOImpressaoOpcao
    {
        // Opções de impressão
        public bool? ImprimirDocumentoCertificado { get; set; }
        public bool? ReceitaControleEspecial { get; set; }

        /// <summary>
        /// SepararItemInternoExterno, SepararItemInterno and SepararItemExterno are independent
        /// nullable bools; nothing here makes them exclusive.
        /// </summary>
        public bool? SepararItemInternoExterno { get; set; }
        public string? TipoImpressaoPedido { get; set; }
        public bool? SepararItemTipoExame { get; set; }
        public bool? SepararItemInterno { get; set; }
        public bool? SepararItemExterno { get; set; }
        public bool? ImprimirGuiaTiss { get; set; }

        // Opções específicas da Guia TISS
        public string? TissNumeroGuia { get; set; }
        public string? TissGuiaPrincipal { get; set; }
        public string? TissTipoAtendimento { get; set; }
        public string? TissTipoSaida { get; set; }
        public string? TissTipoDoenca { get; set; }
        /// <summary>
        /// TissTempoDoenca and TissTipoAcidente are int?, matching TempoDoenca and TipoAcidente in
        /// DTOTissPreenchimento.
        /// </summary>
        public int? TissTempoDoenca { get; set; }
        public string? TissEscalaDoenca { get; set; }
        public int? TissTipoAcidente { get; set; }
        public string? TissIndicacaoClinica { get; set; }
        public string? TissObservacao { get; set; }
        /// <summary>
        /// Nullable here, while UsaQuimioterapico in DTOTissPreenchimento is a plain bool, so a
        /// null here has no direct counterpart there.
        /// </summary>
        public bool? TissUsaQuimioterapico { get; set; }
        public string? TissCidCod { get; set; }
        /// <summary>
        /// A single string, while DTOTissPreenchimento holds a list of DTOEspecialidadeTiss.
        /// </summary>
        public string? TissCboS { get; set; }
        public string? TissCarater { get; set; }
        public string? TissTipoInternacao { get; set; }
        public string? TissRegimeInternacao { get; set; }
        public int? TissQtdDiariasSolicitadas { get; set; }
        /// <summary>
        /// Nullable DateTime, so no suggested date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? TissDataSugeridaInternacao { get; set; }
        public string? TissUnidadeExecutante { get; set; }
        public string? TissCodOperExecutante { get; set; }
    }
}
