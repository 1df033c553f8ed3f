/*
 * Joins an Odonto to a DenteSextante through integer codes and navigations initialized with null!.
 * OdontoPlanos starts as an empty list.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class OdontoSextante
{
    public int OdontoSextanteCod { get; set; }

    public int OdontoCod { get; set; }

    public int SextanteCod { get; set; }

    public string SextanteSituacao { get; set; } = null!;

    public DateTime SextanteDthr { get; set; }

    public virtual Odonto OdontoCodNavigation { get; set; } = null!;

    public virtual DenteSextante SextanteCodNavigation { get; set; } = null!;

    public virtual ICollection<OdontoPlano> OdontoPlanos { get; set; } = new List<OdontoPlano>();
    /// <summary>
    /// HemiarcoCod and ArcadaCod are optional ints without navigations, so their values are not
    /// tied to OdontoHemiarco or OdontoArcada here.
    /// </summary>
    public int? HemiarcoCod { get; set; }
    public int? ArcadaCod { get; set; }
}
