/*
 * Plain Etd record made only of string and int auto-properties.
 */
namespace Smart.Domain.Entities;

public partial class Etd
{
    public string EtdCidTip { get; set; } = null!;

    public string EtdCidCod { get; set; } = null!;

    public string EtdTipo { get; set; } = null!;

    public string EtdCod { get; set; } = null!;

    public string? EtdDescr { get; set; }

    public string? EtdCalc { get; set; }
    /// <summary>
    /// Like the null!-initialised members above, these hold null (or 0 for EtdNum) after
    /// construction until assigned; they simply omit the initializer.
    /// </summary>
    public string EtdLet { get; set; }
    public int EtdNum { get; set; }
    public string EtdDscr { get; set; }
}
