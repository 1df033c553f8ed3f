/*
 * Holds whether an atestado starts from a default RTF text, that text, and a PossuiHabilitacao
 * flag.
 */
namespace Smart.Application.DTO.Atestado;

public class DTOAtestadoConfig
{
    public bool IniciarComRtfPadrao { get; set; }
    public string? RtfPadrao { get; set; }
    public bool PossuiHabilitacao { get; set; }
}
