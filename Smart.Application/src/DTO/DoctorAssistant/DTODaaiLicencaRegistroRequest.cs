/*
 * Request body holding only LicenseUses, started as an empty list so it serializes as [] rather
 * than null.
 */
using System.Text.Json.Serialization;

namespace Smart.Application.DTO.DoctorAssistant
{
    public class DTODaaiLicencaRegistroRequest
    {
        [JsonPropertyName("LicenseUses")]
        public List<DTODaaiLicenseUse> LicenseUses { get; set; } = new();
    }
}
