/*
 * Holds one mutable record whose day is a DateTime while its start and end times are separate
 * strings, so no type check keeps them in time format or in order.
 */
using System;

namespace Smart.Domain.Entities;

public partial class VagaExtra
{
    public int VagaExtraHorarioId { get; set; }

    public DateTime VagaExtraData { get; set; }

    public string VagaExtraHoraInicial { get; set; } = null!;

    public string VagaExtraHoraFinal { get; set; } = null!;

    /// <summary>
    /// VagaExtraQtdVagas is a short, so it holds at most 32767.
    /// </summary>
    public short VagaExtraQtdVagas { get; set; }

    public string VagaExtraUsrLogin { get; set; } = null!;

    public DateTime VagaExtraDthr { get; set; }

    /// <summary>
    /// The three cancellation members are nullable and independent of each other.
    /// </summary>
    public DateTime? VagaExtraDthrCanc { get; set; }

    public string? VagaExtraUsrLoginCanc { get; set; }

    public string? VagaExtraMotivoCanc { get; set; }
}
