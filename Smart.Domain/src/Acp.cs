namespace Smart.Domain.Entities;

/// <summary>
/// Companion of a patient (table ACP), numbered per patient.
/// </summary>
public partial class Acp
{
    public int AcpPacReg { get; set; }

    public short AcpNum { get; set; }

    public DateTime? AcpDtreg { get; set; }

    public DateTime? AcpDtult { get; set; }

    public string? AcpNome { get; set; }

    public string? AcpObs { get; set; }

    public string? AcpParentesco { get; set; }
}
