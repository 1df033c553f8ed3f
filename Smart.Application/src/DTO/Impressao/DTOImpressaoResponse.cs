/*
 * Print result: a tipoRegistro string, optional base64 content and a DocumentoCertificado flag
 * that defaults to false.
 */
namespace Smart.Application.DTO.Impressao
{
    public class DTOImpressaoResponse
    {
        public string? tipoRegistro { get; set; }
        public string? base64 { get; set; }
        public bool DocumentoCertificado { get; set; }
    }
}
