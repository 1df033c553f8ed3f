namespace Smart.Domain.Entities;

/// <summary>
/// Diagnosis code (CID) linked to a prescribable item (table ADP_CID).
/// </summary>
public partial class AdpCid
{
    public string AdpCAdpTipo { get; set; } = null!;

    public string AdpCAdpCod { get; set; } = null!;

    public string AdpCCidTip { get; set; } = null!;

    public string AdpCCidCod { get; set; } = null!;

    public virtual Adp Adp { get; set; } = null!;
}
