/*
 * Holds one nullable integer, OdontoCod, and nothing else.
 */
namespace Smart.Domain.Entities;

public class OdontoPlanoGrupo
{
    public int? OdontoCod { get; set; }
}
