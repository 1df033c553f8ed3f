/*
 * Holds an int and a short typed like Hsp.HspPac and Hsp.HspNum, a registration timestamp and
 * login, and three int properties stored without range checks.
 */
using System;

namespace Smart.Domain.Entities;

public class IhGcs
{
    public int IhGcsPacReg { get; set; }

    public short IhGcsHspNum { get; set; }

    public DateTime IhGcsDthrReg { get; set; }

    public string IhGcsUsrLoginReg { get; set; }

    public int IhGcsOcular { get; set; }

    public int IhGcsVerbal { get; set; }

    public int IhGcsMotora { get; set; }

    public string IhGcsObs { get; set; }

    public string IhGcsDelLogica { get; set; }
}
