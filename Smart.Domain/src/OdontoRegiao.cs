/*
 * Two required integer codes, defaulting to zero, with situation and region-type name strings.
 */
namespace Smart.Domain.Entities;

public class OdontoRegiao
{
    public int OgodontogramaCod { get; set; }
    public string OrSituacao { get; set; }
    public string TipoRegiaoNome { get; set; }
    public int OgodontodenteCod { get; set; }
}
