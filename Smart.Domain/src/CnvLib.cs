/*
 * Holds one CnvLib row: a code, a login, two non-nullable timestamps and an optional note.
 */
using System;

namespace Smart.Domain.Entities;

public class CnvLib
{
    public string CnvLibCnvCod { get; set; } = null!;

    public DateTime CnvLibDthrReg { get; set; }

    public string CnvLibUsrLogin { get; set; } = null!;

    public DateTime CnvLibDthrLimite { get; set; }

    public string? CnvLibObs { get; set; }
}
