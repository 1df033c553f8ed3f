/*
 * Holds an OdontoPex record linking OdontoPexOdontoCod and OdontoPexPac integers with a required
 * OdontoPexDthr timestamp.
 */
using System;

namespace Smart.Domain.Entities;

public partial class OdontoPex
{
    public int OdontoPexCod { get; set; }

    public int OdontoPexOdontoCod { get; set; }

    public int OdontoPexPac { get; set; }

    public DateTime OdontoPexDthr { get; set; }
}
