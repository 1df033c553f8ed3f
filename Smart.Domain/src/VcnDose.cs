/*
 * Only VcnDId is required; every other column is nullable, including the integers VcnDOrdem and
 * VcnDSeq.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Vaccine dose (table VCN_DOSE).
/// </summary>
public partial class VcnDose
{
    /// <summary>
    /// Same id that VcnEsquema holds in VcnEVcnDId.
    /// </summary>
    public int VcnDId { get; set; }

    public string? VcnDDelLogica { get; set; }

    public string? VcnDDescr { get; set; }

    public string? VcnDIndReaplic { get; set; }

    public string? VcnDObs { get; set; }

    public int? VcnDOrdem { get; set; }

    public int? VcnDSeq { get; set; }
}
