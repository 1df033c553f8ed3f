/*
 * Only VcnVId is required; the description, note, DelLogica string and VcnVacinaCodRnds are
 * nullable.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Vaccine (table VCN_VACINA).
/// </summary>
public partial class VcnVacina
{
    public int VcnVId { get; set; }

    public string? VcnVDelLogica { get; set; }

    public string? VcnVDescr { get; set; }

    public string? VcnVObs { get; set; }

    public int? VcnVacinaCodRnds { get; set; }
}
