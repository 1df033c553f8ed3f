using System;

namespace Smart.Domain.Entities;

public partial class OdontoDente
{
    public int OdontogramaCod { get; set; }

    public int DenteCod { get; set; }

    public int? SituacaoDenteCod { get; set; }

    public DateTime DthrReg { get; set; }

    public string? Obs { get; set; }

    public bool? Ausente { get; set; }
}
