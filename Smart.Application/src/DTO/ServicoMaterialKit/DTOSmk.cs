/*
 * One DTOSmk item: type and code strings, display strings, an optional decimal smkValor and the
 * smkIndSigiloso string.
 */
namespace Smart.Application.DTO.ServicoMaterialKit;

public class DTOSmk
{
    public string? smkTipo { get; set; }
    public string? smkCod { get; set; }
    public string? smkRot { get; set; }
    public string? smkNome { get; set; }
    public decimal? smkValor { get; set; }
    public string? smkIndSigiloso { get; set; }
}
