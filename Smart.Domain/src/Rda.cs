/*
 * Holds one Rda row keyed by RdaId. Unlike in Rcd and RclRet, its four Rcl-style members are all
 * nullable, so a row may name no Rcl.
 */
using System;

namespace Smart.Domain.Entities;

public class Rda
{
    public int RdaId { get; set; }

    public int? RdaRclPac { get; set; } 

    public string? RdaRclCod { get; set; }

    public string? RdaRclTpcod { get; set; }

    public DateTime? RdaRclDthr { get; set; }

    public string? RdaTranscrId { get; set; }

    public string? RdaReport { get; set; }

    public string? RdaReportProcessado { get; set; }
}
