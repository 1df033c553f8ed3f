/*
 * Pairs an OgpId with an OgpArcadaCod and its DenteArcada navigation, plus an optional ArcadaCod.
 */
namespace Smart.Domain.Entities;

public partial class OgpArcada
{
    public int OgpId { get; set; }

    public int OgpArcadaCod { get; set; }

    public virtual DenteArcada OgpArcadaCodNavigation { get; set; } = null!;
    public int? ArcadaCod { get; set; }
}
