/*
 * Four nullable config strings; nothing here checks their values.
 */
namespace Smart.Application.DTO.Usuario;

public class DTOConfigImpressao
{
    public string? configSeparaIntExt { get; set; }
    public string? configPedInt { get; set; }
    public string? configPedExt { get; set; }
    public string? configSeparaTipo { get; set; }
}
