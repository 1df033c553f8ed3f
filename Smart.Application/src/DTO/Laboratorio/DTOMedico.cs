using System.Text.Json.Serialization;

namespace Smart.Application.DTO.Laboratorio
{
    /// <summary>
    /// Médico solicitante enviado pelo laboratório de apoio.
    /// </summary>
    public class DTOMedico
    {
        [JsonPropertyName("crm")]
        public string Crm { get; set; }

        [JsonPropertyName("nome")]
        public string Nome { get; set; }
    }
}
