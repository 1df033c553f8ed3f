/*
 * HorarioConvenioHorarioId has the same int type as Horario.HorarioId. The registration and
 * cancellation properties repeat Horario's names exactly.
 */
using System;

namespace Smart.Domain.Entities;

public class HorarioConvenio
{
    public int HorarioConvenioId { get; set; }

    public int HorarioConvenioHorarioId { get; set; }

    public string HorarioConvenioCnv { get; set; }

    public string HorarioConvenioTipoAplicacao { get; set; }

    public string HorarioUsrLogin { get; set; }

    public DateTime HorarioDthr { get; set; }

    /// <summary>
    /// When unset this is null, whereas HorarioDthr reads as DateTime.MinValue.
    /// </summary>
    public DateTime? HorarioDthrCanc { get; set; }

    public string HorarioUsrLoginCanc { get; set; }

    public string HorarioMotivoCanc { get; set; }
}
