/*
 * Defines Ssc, which holds three required strings with null! initializers and optional day-count,
 * number and date fields.
 */
namespace Smart.Domain.Entities;

public class Ssc
{
    public string SscCod { get; set; } = null!;

    public string SscIndConvenio { get; set; } = null!;

    public string SscTab { get; set; } = null!;

    public int? SscNumDiasVctVincTransp { get; set; }
    public int? PacReg { get; set; }
    public DateTime? SscDtReg { get; set; }
    /// <summary>
    /// SscTipo and SscDelLogica have no initializer, so a new instance holds null in both until
    /// they are assigned.
    /// </summary>
    public string SscTipo { get; set; }
    public string SscDelLogica { get; set; }
}
