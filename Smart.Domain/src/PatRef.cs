/*
 * Holds one Pat reference range, keyed by a decimal id and a Pat code. It has nullable minimum and
 * maximum pairs and calculation values.
 */
namespace Smart.Domain.Entities;

public partial class PatRef
{
    public decimal PatRefId { get; set; }

    public string PatRefPatCod { get; set; } = null!;

    /// <summary>
    /// Each bound is nullable and set separately. The class never compares a min with its max, and
    /// null is the only way to leave one side unset.
    /// </summary>
    public decimal? PatRefIdadeMin { get; set; }

    public decimal? PatRefIdadeMax { get; set; }

    public decimal? PatRefPesoMin { get; set; }

    public decimal? PatRefPesoMax { get; set; }

    public decimal? PatRefScMin { get; set; }

    public decimal? PatRefScMax { get; set; }

    public string? PatRefBunCod { get; set; }

    public string? PatRefAcao { get; set; }

    public string? PatRefUtc { get; set; }

    public string? PatRefIndVerao { get; set; }

    public decimal? PatRefValorMin { get; set; }

    public decimal? PatRefValorMax { get; set; }

    public decimal? PatRefPeriodo { get; set; }

    public string? PatRefCalcUnid { get; set; }

    public decimal? PatRefCalcValor { get; set; }
}
