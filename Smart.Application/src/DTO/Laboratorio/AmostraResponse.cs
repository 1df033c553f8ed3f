using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    /// <summary>
    /// Amostra de uma solicitação no retorno de resultados.
    /// </summary>
    public class AmostraResponse
    {
        [JsonPropertyName("codigo")]
        public string Codigo { get; set; }

        [JsonPropertyName("identificacao")]
        public string Identificacao { get; set; }

        [JsonPropertyName("material")]
        public string Material { get; set; }
    }
}
