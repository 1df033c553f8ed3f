/*
 * Stores one record as auto-properties with no logic or validation.
 */
using System;

namespace Smart.Domain.Entities;

public class HPe
{
    public int HPesPacReg { get; set; }

    public int HPesId { get; set; }

    public DateTime HPesDthr { get; set; }

    public decimal HPesPeso { get; set; }

    public string HPesObs { get; set; }

    public DateTime HPesRegDthr { get; set; }

    public string HPesRegUsrLogin { get; set; }

    /// <summary>
    /// Only this decimal is nullable. HPesPeso reads 0 when unset, while this one reads null.
    /// </summary>
    public decimal? HPesAltura { get; set; }
}
