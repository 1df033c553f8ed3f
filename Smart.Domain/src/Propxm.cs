namespace Smart.Domain.Entities;

/// <summary>
/// Holds one nullable integer, PdtApmCod, and nothing else.
/// </summary>
public class Propxm
{
    public int? PdtApmCod { get; set; }
}
