namespace Smart.Domain.Entities;

/// <summary>
/// Sample type (table AMO).
/// </summary>
public partial class Amo
{
    public string AmoCod { get; set; } = null!;

    public string? AmoQlfRot { get; set; }

    public string? AmoCodExterno { get; set; }
}
