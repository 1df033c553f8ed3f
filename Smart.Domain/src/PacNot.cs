/*
 * Holds one text note tied to a Pac number, with user, timestamp, status and optional version.
 */
namespace Smart.Domain.Entities;

public partial class PacNot
{
    public int PacNotId { get; set; }

    public int PacNotPacreg { get; set; }

    public string PacNotUsrLogin { get; set; } = null!;

    public string PacNotTexto { get; set; } = null!;

    public DateTime PacNotDthr { get; set; }

    public string PacNotStatus { get; set; } = null!;

    public int? PacNotPacVersao { get; set; }

    public string? PacNotUtc { get; set; }
}
