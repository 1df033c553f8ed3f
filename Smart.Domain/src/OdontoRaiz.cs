/*
 * Links an Odonto to a Dente and an OdontoSituacao through integer codes and navigations
 * initialized with null!. Its OdontoPlanos collection starts empty, and OdontoSituacao lists
 * OdontoRaiz rows back through OdontoRaizs.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class OdontoRaiz
{
    public int OdontoRaizCod { get; set; }

    public int OdontoCod { get; set; }

    public int DenteRaizCod { get; set; }

    public int SituacaoCod { get; set; }

    public DateTime DthrReg { get; set; }

    public string? Obs { get; set; }

    public virtual Dente DenteRaizCodNavigation { get; set; } = null!;

    public virtual Odonto OdontoCodNavigation { get; set; } = null!;

    public virtual OdontoSituacao SituacaoCodNavigation { get; set; } = null!;

    public virtual ICollection<OdontoPlano> OdontoPlanos { get; set; } = new List<OdontoPlano>();
    /// <summary>
    /// OdontoRaizCodSu, OdontoRaizCodSuDir and OdontoRaizCodSuEsq are nullable ints with no
    /// navigations, so nothing here checks them against other records.
    /// </summary>
    public int? OdontoRaizCodSu { get; set; }
    public int? OdontoRaizCodSuDir { get; set; }
    public int? OdontoRaizCodSuEsq { get; set; }
}
