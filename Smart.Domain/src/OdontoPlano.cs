/*
 * Holds one OdontoPlano entry. It has required links to an Odonto and an Ogp, and optional links
 * to an OdontoDente, OdontoRaiz, OdontoArcada, OdontoHemiarco or OdontoSextante, each as a
 * nullable int plus a nullable navigation. OdontoPlanoDenteFaces starts empty, and its items point
 * back through OdontoPlanoNavigation. Status, timestamps and sync markers are plain fields with no
 * transitions enforced.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class OdontoPlano
{
    public int PlanoCod { get; set; }

    public DateTime PlanoDthr { get; set; }

    public DateTime? PlanoDthrInicioExecucao { get; set; }

    public DateTime? PlanoDthrExecucao { get; set; }

    public string PlanoStatus { get; set; } = null!;

    public int OdontoCod { get; set; }

    public int PsvCod { get; set; }

    /// <summary>
    /// The optional target codes may all be null or several may be set at once, and nothing here
    /// enforces that exactly one is filled.
    /// </summary>
    public int? DenteCod { get; set; }

    public int? OdontoRaizCod { get; set; }

    public int? OdontoArcadaCod { get; set; }

    public int? OdontoHemiarcoCod { get; set; }

    public int? OdontoSextanteCod { get; set; }

    /// <summary>
    /// OdontoLocalCod has no navigation, so the matching OdontoLocal must be found by its code.
    /// OdontoLocalTexto is a separate free string.
    /// </summary>
    public int? OdontoLocalCod { get; set; }

    public string? OdontoLocalTexto { get; set; }

    public string OdontoSetor { get; set; } = null!;

    public int OgpCod { get; set; }

    public string? SmkTipo { get; set; }

    public string? SmkCod { get; set; }

    /// <summary>
    /// SmkValor is decimal?, so a product with Qtde is null when either is null. For example, 10.5m
    /// * 2m gives 21.0m, but 10.5m * null gives null.
    /// </summary>
    public decimal? SmkValor { get; set; }

    public int? OrpNum { get; set; }

    public int? IopNum { get; set; }

    /// <summary>
    /// OsmSerie here is int? while Orp.OrpOsmSerie and Mte.MteOsmSerie are short?, so copying it to
    /// them needs an explicit cast.
    /// </summary>
    public int? OsmSerie { get; set; }

    public int? OsmNum { get; set; }

    public int? SmmNum { get; set; }

    public string? Observacao { get; set; }

    public bool? ProcedimentoExterno { get; set; }

    public string? SincronizadoSigop { get; set; }

    public string? StatusPagamento { get; set; }

    public string? SincronizadoOrpPagamento { get; set; }

    /// <summary>
    /// These navigations are nullable like their codes, whereas OdontoCodNavigation and
    /// OgpCodNavigation use null! like the non-nullable OdontoCod and OgpCod.
    /// </summary>
    public virtual OdontoArcada? OdontoArcadaCodNavigation { get; set; }

    public virtual Odonto OdontoCodNavigation { get; set; } = null!;

    public virtual OdontoDente? OdontoDenteCodNavigation { get; set; }

    public virtual OdontoHemiarco? OdontoHemiarcoCodNavigation { get; set; }

    public virtual OdontoRaiz? OdontoRaizCodNavigation { get; set; }

    public virtual OdontoSextante? OdontoSextanteCodNavigation { get; set; }

    public virtual Ogp OgpCodNavigation { get; set; } = null!;

    public virtual ICollection<OdontoPlanoDenteFace> OdontoPlanoDenteFaces { get; set; } = new List<OdontoPlanoDenteFace>();
    public decimal? Qtde { get; set; }
    /// <summary>
    /// These strings lack initializers and start as null. Psv is an int? kept apart from the
    /// non-nullable PsvCod.
    /// </summary>
    public string PlanoValOrcGlosa { get; set; }
    public int? Psv { get; set; }
    public string PlanoRclCod { get; set; }
    public string PlanoDescr { get; set; }
}
