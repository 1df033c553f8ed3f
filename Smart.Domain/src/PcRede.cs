namespace Smart.Domain.Entities;

public partial class PcRede
{
    /// <summary>
    /// Holds a host name with an active flag and description.
    /// </summary>
    public string PcRedeHost { get; set; } = null!;

    public string PcRedeAtivo { get; set; } = null!;

    public string? PcRedeDescricao { get; set; }
}
