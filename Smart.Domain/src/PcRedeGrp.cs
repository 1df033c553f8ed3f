namespace Smart.Domain.Entities;

public partial class PcRedeGrp
{
    /// <summary>
    /// Pairs a host name with a group code.
    /// </summary>
    public string PcRedeGrpHost { get; set; } = null!;

    public string PcRedeGrpCod { get; set; } = null!;
}
