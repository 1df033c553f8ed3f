/*
 * Response body of a Success flag, Message, Jwt and integer IdConexao, each bound to a fixed JSON
 * name so renaming a property leaves the JSON unchanged.
 */
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.DoctorAssistant
{
    public class DTODaaiLicencaAuthResponse
    {
        [JsonPropertyName("Success")]
        public bool Success { get; set; }

        [JsonPropertyName("Message")]
        public string Message { get; set; }

        [JsonPropertyName("Jwt")]
        public string Jwt { get; set; }

        [JsonPropertyName("IdConexao")]
        public int IdConexao { get; set; }
    }
}
