/*
 * Holds one flat record with no logic. PdeDthr, PdeDthrReg and PdeDthrAlter are non-nullable and
 * read DateTime.MinValue until assigned. PdeHspNum is an int, while Pdg and Pit use short for
 * their Hsp values.
 */
using System;

namespace Smart.Domain.Entities;

public class Pde
{
    public int PdeNum { get; set; }

    public int PdePacReg { get; set; }

    public int PdeHspNum { get; set; }

    public string? PdeNanCod { get; set; }

    public string? PdeObs { get; set; }

    public string? PdeStat { get; set; }

    public string? PdePri { get; set; }

    public DateTime PdeDthr { get; set; }

    public string? PdeUsrLoginReg { get; set; }

    public DateTime PdeDthrReg { get; set; }

    public string? PdeUsrLoginAlter { get; set; }

    public DateTime PdeDthrAlter { get; set; }

    public string? PdeTipo { get; set; }

    public string? PdeCidTip { get; set; }

    public string? PdeCidCod { get; set; }

    public int? PdePdeNum { get; set; }

    public string? PdeDescr { get; set; }

    public string? PdeEvol { get; set; }
}
