/*
 * Holds the four strings that describe one clearance entry, its id, provider, product and
 * endpoint, each empty rather than null by default.
 */
namespace Smart.Application.DTO.AssinaturaDigital
{
    public class DTOIntegraIcpClearance
    {
        public string ClearanceId { get; set; } = string.Empty;
        public string ProviderName { get; set; } = string.Empty;
        public string ProductName { get; set; } = string.Empty;
        public string ClearanceEndpoint { get; set; } = string.Empty;
    }
}
