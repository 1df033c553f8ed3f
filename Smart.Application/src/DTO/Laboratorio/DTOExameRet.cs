/*
 * The JSON names are fixed by JsonPropertyName, independent of the property names.
 */
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    /// <summary>
    /// Exame devolvido ao laboratório de apoio na resposta da importação.
    /// </summary>
    public class DTOExameRet
    {
        [JsonPropertyName("codigo")]
        public string Codigo { get; set; }

        /// <summary>
        /// num_item is written as a JSON number here, unlike the string read in DTOExame.
        /// </summary>
        [JsonPropertyName("num_item")]
        public int NumItem { get; set; }

        [JsonPropertyName("identificacao")]
        public string Identificacao { get; set; }

        [JsonPropertyName("identificacao_apoio")]
        public string IdentificacaoApoio { get; set; }

        /// <summary>
        /// status goes out as an integer, while ExameResponse reads its status as text.
        /// </summary>
        [JsonPropertyName("status")]
        public int Status { get; set; }
    }
}
