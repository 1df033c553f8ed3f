/*
 * Defines SscSmkFree, keyed by the text fields SmkTipo and SmkCod, with short quantities and
 * optional numeric codes.
 */
namespace Smart.Domain.Entities;

public class SscSmkFree
{
    public string SmkTipo { get; set; } = null!;

    public string SmkCod { get; set; } = null!;

    /// <summary>
    /// SmkQtdFree and SmkPrdFree are short, so each holds values only up to 32767.
    /// </summary>
    public short SmkQtdFree { get; set; }

    public short SmkPrdFree { get; set; }

    public int? SmkDscCod { get; set; }

    public short? SmkAtrNum { get; set; }
}
