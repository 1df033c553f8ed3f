/*
 * A Cab text entry holding a type, Str code, name, text and band, all as optional strings.
 */
using Smart.Business.DTO.Icd10;

namespace Smart.Business.DTO.Textos;

public class DTOTexto
{
    public string? CabTipo { get; set; }

    public string? CabStrCod { get; set; }

    public string? CabNome { get; set; }

    public string? CabTexto { get; set; }

    public string? CabBanda { get; set; }
}
