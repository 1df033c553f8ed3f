/*
 * Odonto is the record that OdontoArcada, OdontoHemiarco, OdontoSextante, OdontoRaiz and
 * OdontoPlano each point back to through an Odonto navigation. This class lists those records in
 * collections initialized to empty lists, so callers can add or enumerate without a null check.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Odonto
{
    public int OdontoCod { get; set; }

    /// <summary>
    /// OdontoDthr is non-nullable and reads DateTime.MinValue until set, whereas DthrEncerramento
    /// stays null.
    /// </summary>
    public DateTime OdontoDthr { get; set; }

    public DateTime? DthrEncerramento { get; set; }

    public int OdontoPsvCod { get; set; }

    public string? OdontoStatus { get; set; }

    public int OdontoPac { get; set; }

    public short? OdontoHspNum { get; set; }

    public bool? OdontoPossuiAparelho { get; set; }

    public bool? OdontoPossuiContencao { get; set; }

    public bool? ProteseTotalSuperior { get; set; }

    public bool? ProteseTotalInferior { get; set; }

    public bool? Deciduo { get; set; }

    public virtual ICollection<OdontoArcada> OdontoArcada { get; set; } = new List<OdontoArcada>();

    public virtual ICollection<OdontoDente> OdontoDentes { get; set; } = new List<OdontoDente>();

    public virtual ICollection<OdontoHemiarco> OdontoHemiarcos { get; set; } = new List<OdontoHemiarco>();

    public virtual ICollection<OdontoPlano> OdontoPlanos { get; set; } = new List<OdontoPlano>();

    public virtual ICollection<OdontoRaiz> OdontoRaizs { get; set; } = new List<OdontoRaiz>();

    public virtual ICollection<OdontoSextante> OdontoSextantes { get; set; } = new List<OdontoSextante>();
    /// <summary>
    /// OdontoPrincipal and ConvOdSubCod have no initializer, so they are null on a new instance
    /// despite lacking ?.
    /// </summary>
    public string OdontoPrincipal { get; set; }
    public DateTime? DtaAvaliacao { get; set; }
    public int? ConvOdCod { get; set; }
    public string ConvOdSubCod { get; set; }
    public DateTime? OdontoDthrLan { get; set; }
}
