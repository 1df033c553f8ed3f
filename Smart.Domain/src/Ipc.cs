/*
 * Stores one record as mutable properties with no behaviour: numeric key parts, a required decimal
 * value, and optional status, date and text fields.
 */
namespace Smart.Domain.Entities;

public class Ipc
{
    public int IpcFpcSerie { get; set; }

    public int IpcFpcNum { get; set; }

    public short IpcOsmSerie { get; set; }

    public int IpcOsmNum { get; set; }

    public decimal IpcValor { get; set; }

    public string? IpcStatus { get; set; }

    public string? IpcUsrLoginDev { get; set; }

    public DateTime? IpcDthrDev { get; set; }

    public string? IpcDevObs { get; set; }

    public decimal? IpcValorBruto { get; set; }

    public decimal? IpcValorAjuste { get; set; }

    public string? IpcObs { get; set; }

    /// <summary>
    /// Starts as null despite its non-nullable type, and is virtual so a derived type can override
    /// it.
    /// </summary>
    public virtual Fpc Fpc { get; set; } = null!;
    public int? IpcPacReg { get; set; }
    public short? IpcHspNum { get; set; }
    public string IpcExaCod { get; set; }
}
