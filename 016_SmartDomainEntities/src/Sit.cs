namespace Smart.Domain.Entities;

/// <summary>
/// Status code with name; status and reason are optional.
/// </summary>
public class Sit
{
    public string SitCod { get; set; } = null!;

    public string SitNome { get; set; } = null!;

    public string? SitStatus { get; set; }

    public string? SitMotivo { get; set; }
}
