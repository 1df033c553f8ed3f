/*
 * Holds one Ref row with no logic.
 */
namespace Smart.Domain.Entities;

public class Ref
{
    public int RefDsc { get; set; }

    public int RefAtr { get; set; }

    public int RefMetCod { get; set; }

    public int RefId { get; set; }

    public int RefIdDias { get; set; }

    public double RefPeso { get; set; }

    /// <summary>
    /// A new Ref reads "A" here, 0 for every int and RefPeso, and null for the min, max and
    /// critical bounds. An unset bound therefore stays distinguishable from 0.
    /// </summary>
    public string RefSexo { get; set; } = "A";

    public double? RefMin { get; set; }

    public double? RefMax { get; set; }

    public string? RefTxt { get; set; }

    public double? RefCritMin { get; set; }

    public double? RefCritMax { get; set; }

    public string? RefIndPrematuro { get; set; }
}
