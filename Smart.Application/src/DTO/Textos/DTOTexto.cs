/*
 * Five nullable strings, among them CabTexto and CabBanda, that describe one text entry.
 */
namespace Smart.Application.DTO.Textos
{
    public class DTOTexto
    {
        public string? CabTipo { get; set; }
        public string? CabStrCod { get; set; }
        public string? CabNome { get; set; }
        public string? CabTexto { get; set; }
        public string? CabBanda { get; set; }
    }
}
