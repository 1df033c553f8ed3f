/*
 * Returns the signed content as Base64 with details taken from the certificate used: holder,
 * CPF/CNPJ, issuer, serial number, thumbprint, origin and validity window.
 */
namespace Smart.Application.DTO.AssinaturaDigital
{
    public class DTOAssinaturaA1Response
    {
        /// <summary>
        /// Base64 do conteúdo assinado.
        /// </summary>
        public string Base64Assinado { get; set; } = string.Empty;

        public string Titular { get; set; } = string.Empty;
        public string CpfCnpj { get; set; } = string.Empty;
        public string Emissor { get; set; } = string.Empty;
        public string NumeroSerie { get; set; } = string.Empty;
        public string Thumbprint { get; set; } = string.Empty;
        public string Origem { get; set; } = string.Empty;

        /// <summary>
        /// ValidoDe and ValidoAte are non-nullable, so a response whose dates were never set
        /// reports DateTime.MinValue for both.
        /// </summary>
        public DateTime ValidoDe { get; set; }
        public DateTime ValidoAte { get; set; }
        public bool Visivel { get; set; }
    }
}
