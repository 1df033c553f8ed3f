/*
 * Holds an int code, optional strings, and an optional MatVlrPm decimal; only MatCod is
 * non-nullable.
 */
namespace Smart.Domain.Entities;

public class Mat
{
    public int MatCod { get; set; }

    public string? MatDescResumida { get; set; }

    public string? MatCodAnvisa { get; set; }

    public string? MatCodRefFabric { get; set; }

    public decimal? MatVlrPm { get; set; }

    public string? MatSmkCod { get; set; }
}
