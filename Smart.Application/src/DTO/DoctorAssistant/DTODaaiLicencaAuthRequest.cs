/*
 * Request body of a decimal CltCod, a Profissional string and an optional list of
 * DTODaaiLicenseUse entries, each bound by attribute to a fixed JSON name.
 */
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.DoctorAssistant
{
    public class DTODaaiLicencaAuthRequest
    {
        [JsonPropertyName("CltCod")]
        public decimal CltCod { get; set; }

        [JsonPropertyName("Profissional")]
        public string Profissional { get; set; }

        /// <summary>
        /// When LicenseUses is null the property is left out of the JSON, not written as null.
        /// </summary>
        [JsonPropertyName("LicenseUses")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public List<DTODaaiLicenseUse> LicenseUses { get; set; }
    }
}
