/*
 * Insurer header where the convenio and plano codes and names are nullable; exclusao is a bool
 * that is false unless set.
 */
namespace Smart.Application.DTO.Convenio;

public class DTOConvenioCabecalio
{
    public string? convenioCodigo { get; set; }
    public string? convenioNome { get; set; }
    public string? planoCodigo { get; set; }
    public string? planoNome { get; set; }
    public string faleCerteMtr { get; set; }
    public string faleCerteNome { get; set; }
    public string nomeCategoria { get; set; }
    public bool exclusao { get; set; }
}
