/*
 * Insurer data for a guide item: nullable convenio and plano code and name pairs, plus the two
 * faleCerte strings.
 */
namespace Smart.Application.DTO.Guia;

public class DTOGuiaConvenio
{
    public string? convenioCodigo { get; set; }
    public string? convenioNome { get; set; }
    public string? planoCodigo { get; set; }
    public string? planoNome { get; set; }
    public string faleCerteMtr { get; set; }
    public string faleCerteNome { get; set; }
}
