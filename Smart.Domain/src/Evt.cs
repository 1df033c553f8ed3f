/*
 * Plain Evt record with no behaviour. Its non-nullable strings are initialised with null! and hold
 * null until set, and its nullable ints and dates may stay null.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Evt
{
    /// <summary>
    /// Non-nullable DateTime, so it holds DateTime.MinValue until assigned. No time-zone conversion
    /// happens here.
    /// </summary>
    public DateTime EvtDthr { get; set; }

    public string? EvtUsrLogin { get; set; }

    public string EvtProcesso { get; set; } = null!;

    public string EvtRegistro { get; set; } = null!;

    public int? EvtPacdelOrigem { get; set; }

    public int? EvtPacdelDestino { get; set; }

    public string EvtObs { get; set; } = null!;

    public int? EvtOsmSerie { get; set; }

    public int? EvtOsmNum { get; set; }

    public short? EvtHspNum { get; set; }

    public DateTime? EvtDthrBaseIni { get; set; }

    public DateTime? EvtDthrBaseFim { get; set; }

    public int? EvtGrSesId { get; set; }

    public int? EvtAudSerie { get; set; }

    public int? EvtAudNum { get; set; }

    /// <summary>
    /// EvtUtc and EvtUtcIso are both plain required strings. Nothing here derives one from the
    /// other or from EvtDthr, so the writer must keep them consistent.
    /// </summary>
    public string EvtUtc { get; set; } = null!;

    public string? EvtCnvCod { get; set; }

    public string? EvtCriticidade { get; set; }

    public string EvtUtcIso { get; set; } = null!;

    public int? EvtContador { get; set; }

    public string? EvtIpClient { get; set; }

    public string? EvtRegAfetado { get; set; }

    public string EvtIndVerao { get; set; } = null!;

    public string EvtStrCod { get; set; } = null!;
}
