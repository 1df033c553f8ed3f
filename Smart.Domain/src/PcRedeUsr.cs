namespace Smart.Domain.Entities;

public partial class PcRedeUsr
{
    /// <summary>
    /// Pairs a host name with a user login.
    /// </summary>
    public string PcRedeUsrHost { get; set; } = null!;

    public string PcRedeUsrLogin { get; set; } = null!;
}
