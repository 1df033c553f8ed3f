namespace Smart.Domain.Entities;

/// <summary>
/// Age range in months for a vaccine dose (table VCN_TEMPO).
/// </summary>
public partial class VcnTempo
{
    public int VcnTId { get; set; }

    public string? VcnTDelLogica { get; set; }

    public string? VcnTDescr { get; set; }

    public int? VcnTMesesFim { get; set; }

    public int? VcnTMesesIni { get; set; }

    public string? VcnTObs { get; set; }
}
