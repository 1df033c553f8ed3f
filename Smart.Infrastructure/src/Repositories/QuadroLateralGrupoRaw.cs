namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Grupo de procedimentos lido pela consulta do quadro lateral (aliases OgpCod e OgpNome).
/// </summary>
public class QuadroLateralGrupoRaw
{
    public int OgpCod { get; set; }
    public string OgpNome { get; set; }
}
