/*
 * Links a PsvCod to one SmkTipo/SmkCod pair; all three are nullable.
 */
namespace Smart.Application.DTO.ServicoMaterialKit;

public class DTOSmkPsvFav
{
    public int? PsvCod { get; set; }
    public string? SmkCod { get; set; }
    public string? SmkTipo { get; set; }
}
