/*
 * Pairs an OgpId with an OgpDenteSextanteCod and its DenteSextante navigation, null until
 * assigned, plus an optional SextanteCod.
 */
namespace Smart.Domain.Entities;

public partial class OgpDenteSextante
{
    public int OgpId { get; set; }

    public int OgpDenteSextanteCod { get; set; }

    public virtual DenteSextante OgpDenteSextanteCodNavigation { get; set; } = null!;
    public int? SextanteCod { get; set; }
}
