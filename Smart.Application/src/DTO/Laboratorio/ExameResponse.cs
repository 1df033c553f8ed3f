/*
 * Binds one exam's results JSON property by property. The item number and dates are text, the
 * individual values arrive in Resultados, and the report comes both as laudo text and as a pdf
 * string.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    /// <summary>
    /// Exame de uma solicitação no retorno de resultados, com o laudo e o PDF.
    /// </summary>
    public class ExameResponse
    {
        [JsonPropertyName("num_item")]
        public string NumItem { get; set; }

        [JsonPropertyName("data_alteracao_laudo")]
        public string DataAlteracaoLaudo { get; set; }

        [JsonPropertyName("codigo")]
        public string Codigo { get; set; }

        [JsonPropertyName("nome")]
        public string Nome { get; set; }

        [JsonPropertyName("data_resultado")]
        public string DataResultado { get; set; }

        [JsonPropertyName("observacao")]
        public string Observacao { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("laudo")]
        public string Laudo { get; set; }

        /// <summary>
        /// Resultados has no initializer, so it stays null when the JSON has no "resultados" key.
        /// </summary>
        [JsonPropertyName("resultados")]
        public List<ResultadoItemResponse> Resultados { get; set; }

        /// <summary>
        /// The PDF is a string property, so any binary content has to arrive already encoded as
        /// text.
        /// </summary>
        [JsonPropertyName("pdf")]
        public string Pdf { get; set; }
    }
}
