/*
 * Holds a PsvCod int, two strings and an optional SmkPosicao; no behavior.
 */
namespace Smart.Domain.Entities;

public class SmkPsvFav
{
    public int PsvCod { get; set; }

    public string SmkCod { get; set; } = null!;

    public string SmkTipo { get; set; } = null!;
    public int? SmkPosicao { get; set; }
}
