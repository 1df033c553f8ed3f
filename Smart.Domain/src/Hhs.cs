/*
 * Stores one record as auto-properties with no logic. The hour values are kept as text, not as
 * time types.
 */
namespace Smart.Domain.Entities;

public class Hhs
{
    public int HhsPsvCod { get; set; }

    public string HhsCtfTipo { get; set; }

    public string HhsCtfCod { get; set; }

    public short HhsDia { get; set; }

    public string HhsSmkTipo { get; set; }

    public string HhsSmkCod { get; set; }

    public string HhsStrUnid { get; set; }

    /// <summary>
    /// Comparing these strings orders them by characters, not by time, so "9:00" sorts after
    /// "10:00". Parse them before ordering unless every value has the same fixed width.
    /// </summary>
    public string HhsHoraIni { get; set; }

    public string HhsHoraFim { get; set; }

    public string? HhsHoraIni2 { get; set; }

    public string? HhsHoraFim2 { get; set; }

    public string? HhsIndAtende { get; set; }

    public string? HhsIndAgenda { get; set; }

    public string? HhsLocais { get; set; }

    public string? HhsUtc { get; set; }

    public string? HhsIndVerao { get; set; }
}
