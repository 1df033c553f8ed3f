namespace Smart.Domain.Entities;

/// <summary>
/// Group session offered at a location (table agg).
/// </summary>
public partial class Agg
{
    public string AggLocCod { get; set; } = null!;

    public DateTime AggDthrIni { get; set; }

    public string? AggCtfCod { get; set; }

    public string? AggCtfTipo { get; set; }

    public DateTime? AggDthrFim { get; set; }

    public int? AggGrupo { get; set; }

    public int? AggPsv { get; set; }

    public short? AggVagas { get; set; }
}
