/*
 * Holds one mutable record of four strings. Only TipoSsDescr is nullable, and the other three
 * start null until assigned.
 */
namespace Smart.Domain.Entities;

public partial class TipoSsGen
{
    public string TipoSsGrupo { get; set; } = null!;

    public string TipoSsCod { get; set; } = null!;

    public string? TipoSsDescr { get; set; }

    public string TipoSsIndDelLogica { get; set; } = null!;
}
