using System;

namespace Smart.Domain.Entities;

public partial class VcnAplic
{
    /// <summary>
    /// A vaccine application for patient VcnAPacReg. The two Id fields refer to related vaccine
    /// records.
    /// </summary>
    public int VcnAId { get; set; }

    public int VcnAVcnVId { get; set; }

    public int VcnAVcnDId { get; set; }

    public DateTime VcnADthrAplic { get; set; }

    public string? VcnAObs { get; set; }

    public string? VcnAUsrLoginReg { get; set; }

    public DateTime VcnADthrReg { get; set; }

    /// <summary>
    /// A nullable logical-delete flag, so queries need to handle null as well as the flag values.
    /// </summary>
    public string? VcnADelLogica { get; set; }

    public string? VcnALote { get; set; }

    public int VcnAPacReg { get; set; }

    public string VcnASituacaoVac { get; set; } = null!;
}
