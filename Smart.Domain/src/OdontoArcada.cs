/*
 * Joins an Odonto to a DenteArcada. OdontoCod and ArcadaCod hold the integer codes, and
 * OdontoCodNavigation and ArcadaCodNavigation hold the objects, initialized with null!.
 * OdontoPlanos starts empty. As plain auto-properties, setting a code does not update its
 * navigation.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class OdontoArcada
{
    public int OdontoArcadaCod { get; set; }

    public int OdontoCod { get; set; }

    public int ArcadaCod { get; set; }

    public string ArcadaSituacao { get; set; } = null!;

    public DateTime ArcadaDthr { get; set; }

    public virtual DenteArcada ArcadaCodNavigation { get; set; } = null!;

    public virtual Odonto OdontoCodNavigation { get; set; } = null!;

    public virtual ICollection<OdontoPlano> OdontoPlanos { get; set; } = new List<OdontoPlano>();
}
