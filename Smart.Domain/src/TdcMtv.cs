/*
 * Holds one mutable record whose TdcCod has the same name and string type as Tdc.TdcCod, with no
 * navigation property between them.
 */
namespace Smart.Domain.Entities;

public partial class TdcMtv
{
    public int TdcMtvCod { get; set; }

    public string TdcCod { get; set; } = null!;

    public string? TdcMtvDsc { get; set; }

    public short TdcMtvDelLogica { get; set; }

    public string TdcMtvCodExt { get; set; } = null!;

    public string TdcMtvPago { get; set; } = null!;

    public string TdcMtvEmp { get; set; } = null!;
}
