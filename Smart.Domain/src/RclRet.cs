/*
 * Holds one RclRet row. RetNum is its int number, and RetRclPac, RetRclTpcod, RetRclCod and
 * RetRclDthr repeat the types of Rcl's first four members, with the two strings null until set.
 * Rcl.RclRetNum and RetCab.CabRetNum use the same int type as RetNum.
 */
using System;

namespace Smart.Domain.Entities;

public class RclRet
{
    public int RetNum { get; set; }

    public int RetRclPac { get; set; }

    public string RetRclTpcod { get; set; } = null!;

    public string RetRclCod { get; set; } = null!;

    public DateTime RetRclDthr { get; set; }

    public string? RetUsrLogin { get; set; }

    public DateTime? RetDtHr { get; set; }

    public string? RetSmkTipo { get; set; }

    public string? RetSmkCod { get; set; }

    public string? RetMotTipo { get; set; }

    public string? RetMotCod { get; set; }

    public string? RetObs { get; set; }

    public string? RetRtf { get; set; }

    public string? RetEnvio { get; set; }

    public string? RetErroEnvio { get; set; }

    public int? RetSesId { get; set; }
}
