/*
 * Describes one active signature type by id and name, with flags for whether it needs a token and
 * OAuth authorization.
 */
using Smart.Domain.Enums;

namespace Smart.Application.DTO.AssinaturaDigital
{
    public class DTOTipoAssinaturaAtivo
    {
        public int CertId { get; set; }
        public string CertNome { get; set; } = string.Empty;
        public bool RequerToken { get; set; }
        public bool RequerAutorizacaoOAuth { get; set; }
    }
}
