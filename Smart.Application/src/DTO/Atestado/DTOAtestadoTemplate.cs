/*
 * Describes one atestado template: its name, optional text, optional PapelId and a
 * PrecisaPerguntaSigilo flag.
 */
namespace Smart.Application.DTO.Atestado;

public class DTOAtestadoTemplate
{
    public string Nome { get; set; } = null!;
    public string? Texto { get; set; }
    public int? PapelId { get; set; }
    public bool PrecisaPerguntaSigilo { get; set; }
}
