/*
 * Holds one flat record with no logic, led by four int members. PmcDose is non-nullable and reads
 * 0m when unset, unlike the nullable PmcVlrUnit. Nothing checks that PmcDthrIni precedes
 * PmcDthrFim or combines dose with unit value.
 */
using System;

namespace Smart.Domain.Entities;

public class Pmc
{
    public int PmcPacReg { get; set; }

    public int PmcCapNum { get; set; }

    public int PmcFcpNum { get; set; }

    public int PmcNum { get; set; }

    public string? PmcTipo { get; set; }

    public string? PmcBulMed { get; set; }

    public string PmcAdpCod { get; set; }

    public decimal PmcDose { get; set; }

    public string? PmcDosePer { get; set; }

    public string? PmcBviCod { get; set; }

    public string? PmcHorario { get; set; }

    public DateTime? PmcDthrIni { get; set; }

    public DateTime? PmcDthrFim { get; set; }

    public decimal? PmcQstCod { get; set; }

    public decimal? PmcPgtCod { get; set; }

    public string? PmcIndProf { get; set; }

    public string? PmcIndPrescr { get; set; }

    public string? PmcDescr { get; set; }

    public decimal? PmcVlrUnit { get; set; }
}
