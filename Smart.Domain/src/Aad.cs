namespace Smart.Domain.Entities;

/// <summary>
/// Sign-in settings of a directory domain (table AAD), one row per domain.
/// </summary>
public partial class Aad
{
    public string AadDominio { get; set; } = null!;

    public string? AadAppId { get; set; }

    public bool? AadAutenticacaoSaml { get; set; }

    public string? AadDominioId { get; set; }

    public string? AadTokenApp { get; set; }

    public string? AadTokenDominio { get; set; }

    public string? AadTokenGrp { get; set; }

    public string? AadUrlDominio { get; set; }

    public string? AadUsrGrp { get; set; }
}
