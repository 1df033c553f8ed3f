/*
 * Pairs an OgpId with an OgpHemiarcoCod and its DenteHemiarco navigation, null until assigned,
 * plus an optional HemiarcoCod.
 */
namespace Smart.Domain.Entities;

public partial class OgpDenteHemiarco
{
    public int OgpId { get; set; }

    public int OgpHemiarcoCod { get; set; }

    public virtual DenteHemiarco OgpHemiarcoCodNavigation { get; set; } = null!;
    public int? HemiarcoCod { get; set; }
}
