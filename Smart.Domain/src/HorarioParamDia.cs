/*
 * Stores one record as auto-properties with no logic. DataHoraCancelamento is the only one of its
 * DateTimes that can be null.
 */
using System;

namespace Smart.Domain.Entities;

public class HorarioParamDia
{
    public int Id { get; set; }

    public int CodigoPrestador { get; set; }

    public short DiaSemana { get; set; }

    /// <summary>
    /// This is an int?, so null stays distinct from 0.
    /// </summary>
    public int? CodigoParadaObrigatoria { get; set; }

    public string UsuarioLogin { get; set; }

    public DateTime DataHora { get; set; }

    public short QuantidadeVagasExtras { get; set; }

    public DateTime? DataHoraCancelamento { get; set; }

    public string UsuarioLoginCancelamento { get; set; }

    public string MotivoCancelamento { get; set; }
}
