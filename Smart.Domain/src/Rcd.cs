/*
 * Carries one Rcd row whose first four members repeat the types of Rcl's RclPac, RclTpcod, RclCod
 * and RclDthr. The two strings among them hold null on a new object despite null!.
 */
using System;

namespace Smart.Domain.Entities;

public class Rcd
{
    public int RcdRclPac { get; set; }

    public string RcdRclTpcod { get; set; } = null!;

    public string RcdRclCod { get; set; } = null!;

    public DateTime RcdRclDthr { get; set; }

    public int RcdDscCod { get; set; }

    public short RcdAtrNum { get; set; }

    public string? RcdValor { get; set; }

    public string? RcdUnid { get; set; }

    public int? RcdMetodo { get; set; }

    public DateTime? RcdDthrProcessamento { get; set; }

    public string? RcdCritico { get; set; }
}
