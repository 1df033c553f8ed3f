/*
 * Holds one record as get/set properties. ProCod is a non-nullable decimal, ProNome starts as
 * null! until set, and every other member is optional.
 */
namespace Smart.Domain.Entities;

public partial class Pro
{
    public decimal ProCod { get; set; }

    public string ProNome { get; set; } = null!;

    public string? ProCbo { get; set; }

    public string? ProNomeExtendido { get; set; }

    public string? ProDelLogica { get; set; }

    public string? ProCodExterno { get; set; }

    public string? ProUtc { get; set; }

    public string? ProIndVerao { get; set; }

    public DateTime? DtVersao { get; set; }
}
