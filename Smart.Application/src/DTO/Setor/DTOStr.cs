/*
 * StrCod and StrNome, both nullable strings.
 */
namespace Smart.Application.DTO.Setor;

public class DTOStr
{
    public string? StrCod { get; set; }
    public string? StrNome { get; set; }
}
