/*
 * Record whose two ints have the types of IopOrpNum and IopNum and which holds an Iop reference.
 */
using System;

namespace Smart.Domain.Entities;

public class Ioc
{
    public int IocOrpNum { get; set; }

    public int IocIopNum { get; set; }

    public string IocCnvCod { get; set; }

    public decimal IocValor { get; set; }

    public DateTime IocDthrReg { get; set; }

    public DateTime IocDthrAlter { get; set; }

    /// <summary>
    /// This is not set when the item is added to Iop.Iocs. The caller must assign it.
    /// </summary>
    public virtual Iop Iop { get; set; }
}
