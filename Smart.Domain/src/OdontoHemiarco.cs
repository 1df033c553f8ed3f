/*
 * Joins an Odonto to a DenteHemiarco through integer OdontoCod and HemiarcoCod plus their
 * navigations, which start null via null!. OdontoPlanos starts empty. Changing a code does not
 * update its navigation, since both are plain auto-properties.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class OdontoHemiarco
{
    public int OdontoHemiarcoCod { get; set; }

    public int OdontoCod { get; set; }

    public int HemiarcoCod { get; set; }

    public string HemiarcoSituacao { get; set; } = null!;

    public DateTime HemiarcoDthr { get; set; }

    public virtual DenteHemiarco HemiarcoCodNavigation { get; set; } = null!;

    public virtual Odonto OdontoCodNavigation { get; set; } = null!;

    public virtual ICollection<OdontoPlano> OdontoPlanos { get; set; } = new List<OdontoPlano>();
}
