/*
 * Holds an Npp record with integer NppPacReg and NppPront and a required NppProntAlfa string.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Npp
{
    public int NppPacReg { get; set; }

    public int NppPront { get; set; }

    public string? NppStrCod { get; set; }

    public string? NppInativo { get; set; }

    /// <summary>
    /// NppDthrInativo and NppInativo are independent nullable members, and nothing here keeps them
    /// consistent.
    /// </summary>
    public DateTime? NppDthrInativo { get; set; }

    public string NppProntAlfa { get; set; } = null!;

    public DateTime? NppDthrReg { get; set; }

    public string? NppUsrLoginReg { get; set; }
}
