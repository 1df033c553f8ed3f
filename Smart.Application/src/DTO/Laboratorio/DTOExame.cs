/*
 * System.Text.Json binds each snake_case key to its PascalCase property through JsonPropertyName,
 * so renaming a property leaves the JSON names unchanged.
 */
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    /// <summary>
    /// Exame de uma amostra da requisição do laboratório de apoio.
    /// </summary>
    public class DTOExame
    {
        [JsonPropertyName("codigo")]
        public string Codigo { get; set; }

        /// <summary>
        /// num_item is kept as text here, while DTOExameRet sends it back as an int.
        /// </summary>
        [JsonPropertyName("num_item")]
        public string NumItem { get; set; }

        [JsonPropertyName("data_coleta")]
        public string DataColeta { get; set; }

        [JsonPropertyName("ind_urgencia")]
        public string IndUrgencia { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("dados_adicionais")]
        public string DadosAdicionais { get; set; }
    }
}
