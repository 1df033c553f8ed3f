/*
 * Holds one mutable record. Strings initialised with null! are non-nullable in their type but
 * still start as null until assigned, because null! only silences the compiler.
 */
namespace Smart.Domain.Entities;

public partial class Tdc
{
    public string TdcCod { get; set; } = null!;

    public string? TdcNome { get; set; }

    public string? TdcDescr { get; set; }

    public decimal TdcPerc { get; set; }

    /// <summary>
    /// TdcIdadeMin/TdcIdadeMax and TdcValorMin/TdcValorMax are plain value pairs, and the class
    /// does not check that min is below max.
    /// </summary>
    public int TdcIdadeMin { get; set; }

    public int TdcIdadeMax { get; set; }

    public string TdcIndExtraInfo { get; set; } = null!;

    public string? TdcTextoInfoExtra { get; set; }

    public decimal TdcValorMin { get; set; }

    public decimal TdcValorMax { get; set; }

    public string? TdcRestFormaPag { get; set; }

    public string TdcDelLogica { get; set; } = null!;

    public decimal? TdcPercMax { get; set; }

    public short TdcAutorizacao { get; set; }
}
