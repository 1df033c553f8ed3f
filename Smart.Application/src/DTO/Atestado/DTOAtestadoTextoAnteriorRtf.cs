/*
 * Pairs the template name of an earlier atestado with its full text, and neither may be null.
 */
namespace Smart.Application.DTO.Atestado;

public class DTOAtestadoTextoAnteriorRtf
{
    public string TemplateNome { get; set; } = null!;
    public string Texto { get; set; } = null!;
}
