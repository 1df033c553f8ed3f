/*
 * One usage entry, bound to fixed JSON names: a date, Procedimento, Profissional, integer Duracao,
 * IdConexao and Status.
 */
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.DoctorAssistant
{
    public class DTODaaiLicenseUse
    {
        /// <summary>
        /// Non-nullable DateTime, so an unset value serializes as DateTime.MinValue.
        /// </summary>
        [JsonPropertyName("Data")]
        public DateTime Data { get; set; }

        [JsonPropertyName("Procedimento")]
        public string Procedimento { get; set; }

        [JsonPropertyName("Profissional")]
        public string Profissional { get; set; }

        /// <summary>
        /// Plain int with no unit stated in this type; zero when unset.
        /// </summary>
        [JsonPropertyName("Duracao")]
        public int Duracao { get; set; }

        [JsonPropertyName("IdConexao")]
        public int IdConexao { get; set; }

        [JsonPropertyName("Status")]
        public string Status { get; set; }
    }
}
