/*
 * Plain Eps record: an int id, two required strings initialised with null!, and three optional
 * strings.
 */
namespace Smart.Domain.Entities;

public partial class Eps
{
    public int EpsId { get; set; }

    public string EpsSmkTipo { get; set; } = null!;

    public string EpsSmkCod { get; set; } = null!;

    public string? EpsAmoCod { get; set; }

    public string? EpsStrSolic { get; set; }

    public string? EpsEtiCod { get; set; }
}
