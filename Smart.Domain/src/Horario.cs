/*
 * Holds one record as auto-properties with no behaviour. Times of day stay as strings, while the
 * registration, start and end timestamps are DateTime.
 */
using System;

namespace Smart.Domain.Entities;

public class Horario
{
    public int HorarioId { get; set; }

    public int HorarioPsvCod { get; set; }

    public string HorarioCtfTipo { get; set; }

    public string HorarioCtf { get; set; }

    public string HorarioLoc { get; set; }

    public short HorarioDia { get; set; }

    public string HorarioHoraInicial { get; set; }

    public string HorarioHoraFinal { get; set; }

    /// <summary>
    /// This is a short, so values above 32767 do not fit. No range is checked here.
    /// </summary>
    public short HorarioIntervalo { get; set; }

    public short HorarioQtdVagas { get; set; }

    public short HorarioQtdExtras { get; set; }

    public string HorarioUsrLogin { get; set; }

    public DateTime HorarioDthr { get; set; }

    public DateTime HorarioDthrInicio { get; set; }

    public DateTime HorarioDthrFinal { get; set; }

    /// <summary>
    /// This is the only cancellation-named member that is a nullable value type. The two strings
    /// after it also read as null on a new instance.
    /// </summary>
    public DateTime? HorarioDthrCanc { get; set; }

    public string HorarioUsrLoginCanc { get; set; }

    public string HorarioMotivoCanc { get; set; }
}
