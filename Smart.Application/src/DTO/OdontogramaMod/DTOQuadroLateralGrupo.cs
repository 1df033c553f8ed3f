/*
 * Side-panel group with its OgpCod and OgpNome.
 */
namespace Smart.Application.DTO.OdontogramaMod;

public class DTOQuadroLateralGrupo
{
    public int OgpCod { get; set; }
    public string OgpNome { get; set; }
}
