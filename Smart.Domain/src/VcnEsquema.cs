namespace Smart.Domain.Entities;

/// <summary>
/// Vaccination schedule entry: vaccine, dose and age range (table VCN_ESQUEMA).
/// </summary>
public partial class VcnEsquema
{
    public int VcnEVcnVId { get; set; }

    public int VcnEVcnDId { get; set; }

    public int VcnEVcnTId { get; set; }
}
