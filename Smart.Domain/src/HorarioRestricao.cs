/*
 * Record with registration and cancellation properties in Horario's style.
 * HorarioRestricaoHorarioId has the same int type as Horario.HorarioId.
 */
using System;

namespace Smart.Domain.Entities;

public class HorarioRestricao
{
    public int HorarioRestricaoId { get; set; }

    public int HorarioRestricaoHorarioId { get; set; }

    /// <summary>
    /// Kept as a string like Horario's hour properties, so plain string comparison puts "9:00"
    /// after "10:00".
    /// </summary>
    public string HorarioRestricaoHoraInicial { get; set; }

    public string HorarioRestricaoOrigem { get; set; }

    public string HorarioRestricaooUsrLogin { get; set; }

    public DateTime HorarioRestricaoDthr { get; set; }

    public DateTime? HorarioRestricaoDthrCanc { get; set; }

    public string HorarioRestricaoUsrLoginCanc { get; set; }

    public string HorarioRestricaoMotivoCanc { get; set; }
}
