/*
 * Carries the HTML markup to be printed as one string.
 */
namespace Smart.Application.DTO.BalancoHidrico
{
    public class DTOImprimirBhRequest
    {
        public string Html { get; set; }
    }
}
