namespace Smart.Domain.Entities;

/// <summary>
/// Sample type accepted by a service (table AMS).
/// </summary>
public partial class Ams
{
    public string AmsSmkTipo { get; set; } = null!;

    public string AmsSmkCod { get; set; } = null!;

    public string AmsAmoCod { get; set; } = null!;
}
