/*
 * Pairs a Pat code with a Cid code and type.
 */
namespace Smart.Domain.Entities;

public partial class PatCid
{
    public string PatCod { get; set; } = null!;

    public string CidCod { get; set; } = null!;

    public string CidTip { get; set; } = null!;

    public string? PatCidAcao { get; set; }
}
