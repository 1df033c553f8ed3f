/*
 * Carries a new atestado: the patient, template name, RTF body, an optional internacao, a Bloquear
 * flag and a status.
 */
namespace Smart.Application.DTO.Atestado;

public class DTOAtestadoRequest
{
    public int Paciente { get; set; }
    public string TemplateNome { get; set; } = null!;
    public string TextoRtf { get; set; } = null!;
    /// <summary>
    /// Status starts as "L" but is nullable, so a caller can still clear it.
    /// </summary>
    public string? Status { get; set; } = "L";
    public short? Internacao { get; set; }
    public bool Bloquear { get; set; }
}
