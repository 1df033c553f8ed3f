namespace Smart.Domain.Entities;

/// <summary>
/// Integer SalCod that defaults to zero, with an optional description string.
/// </summary>
public class Sala
{
    public int SalCod { get; set; }

    public string? SalDesc { get; set; }
}
