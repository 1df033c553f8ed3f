/*
 * Holds a credential's id, identification key, encoded X.509 string and subject name, each an
 * empty string rather than null by default.
 */
namespace Smart.Application.DTO.AssinaturaDigital
{
    public class DTOIntegraIcpCredencial
    {
        public string CredentialId { get; set; } = string.Empty;
        public string IdentificationKey { get; set; } = string.Empty;
        public string EncodedX509 { get; set; } = string.Empty;
        public string SubjectName { get; set; } = string.Empty;

    }
}
