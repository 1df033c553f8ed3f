/*
 * Record with four required values (an int, two timestamps and a code string), plus an optional
 * short and two optional strings.
 */
using System;

namespace Smart.Domain.Entities;

public class CrCls
{
    public int CrClsPacReg { get; set; }

    public DateTime CrClsDthr { get; set; }

    public DateTime CrClsDthrReg { get; set; }

    public string CrClsCorCod { get; set; } = null!;

    public short? CrClsHspNum { get; set; }

    public string? CrClsDelLogica { get; set; }

    public string? CrClsProc { get; set; }
}
