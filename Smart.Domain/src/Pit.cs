/*
 * Holds one flat record with no logic, led by the int, short and int trio PitPacReg, PitHspNum and
 * PitNum. PitValor is text, so numeric readings need parsing, and PitDthrFim may stay null.
 */
using System;

namespace Smart.Domain.Entities;

public class Pit
{
    public int PitPacReg { get; set; }

    public short PitHspNum { get; set; }

    public int PitNum { get; set; }

    public string? PitAdpTipo { get; set; }

    public string? PitAdpCod { get; set; }

    public DateTime PitDthr { get; set; }

    public string? PitValor { get; set; }

    public string? PitUsrLogin { get; set; }

    public DateTime PitDthrReg { get; set; }

    public DateTime? PitDthrFim { get; set; }

    public string? PitStrCod { get; set; }

    public string? PitSitCod { get; set; }

    public string? PitLocCod { get; set; }
}
