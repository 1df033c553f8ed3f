/*
 * Defines Tab, which has required text fields, optional notes and codes, and two optional decimal
 * markup values.
 */
namespace Smart.Domain.Entities;

public class Tab
{
    public string TabCod { get; set; } = null!;

    public string TabNome { get; set; } = null!;

    public string TabSvmm { get; set; } = null!;

    public string? TabMedOcup { get; set; }

    /// <summary>
    /// TabMarkUpMatGer and TabMarkUpMatEsp are decimal?, so null means no value was given, which
    /// differs from an explicit zero.
    /// </summary>
    public decimal? TabMarkUpMatGer { get; set; }

    public decimal? TabMarkUpMatEsp { get; set; }

    public string? TabGccCod { get; set; }

    public int? TabTmeCod { get; set; }

    /// <summary>
    /// TabDelLogica, TabPadrao, TabIndBase and TabIndRefCompras are required strings initialized
    /// with null!, so they read null on a new instance until set.
    /// </summary>
    public string TabDelLogica { get; set; } = null!;

    public string? TabObs { get; set; }

    public string TabPadrao { get; set; } = null!;

    public string TabIndBase { get; set; } = null!;

    public string TabIndRefCompras { get; set; } = null!;

    public string? TabIndPadraoPreco { get; set; }
}
