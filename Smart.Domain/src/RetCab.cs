/*
 * Holds one RetCab row. CabRetNum has the int type of RclRet.RetNum.
 */
using System;

namespace Smart.Domain.Entities;

public class RetCab
{
    public int CabRetNum { get; set; }

    public string CabTipo { get; set; } = null!;

    public DateTime? CabDthr { get; set; }

    public string? CabRte { get; set; }
}
