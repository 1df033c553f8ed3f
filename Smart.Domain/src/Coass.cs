/*
 * Plain record of two ints, two required strings and one DateTime, none of them nullable.
 */
using System;

namespace Smart.Domain.Entities;

public class Coass
{
    public int CoassRclPac { get; set; }

    public string CoassRclTpcod { get; set; } = null!;

    public string CoassRclCod { get; set; } = null!;

    public DateTime CoassRclDthr { get; set; }

    public int CoassPsvPrevCoAss { get; set; }
}
