/*
 * Holds three non-nullable strings, each null until assigned, with no behavior.
 */
namespace Smart.Domain.Entities;

public class SmkFav
{
    public string SmkFavUsrLogin { get; set; } = null!;

    public string SmkFavSmkTipo { get; set; } = null!;

    public string SmkFavSmkCod { get; set; } = null!;
}
