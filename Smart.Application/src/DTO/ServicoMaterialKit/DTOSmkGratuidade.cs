/*
 * Pairs an smkTipo/smkCod key with two optional counts that stay null when absent.
 */
namespace Smart.Application.DTO.ServicoMaterialKit;

public class DTOSmkGratuidade
{
    public string? smkTipo { get; set; }
    public string? smkCod { get; set; }
    public int? smkQtdFree { get; set; }
    public int? smkQtdFreeUtilizada { get; set; }
}
