/*
 * Holds an OdontoDenteFace record tying OdontoCod, DenteCod and FaceCod integers to a required
 * FaceSituacaoCod string.
 */
namespace Smart.Domain.Entities;

public partial class OdontoDenteFace
{
    public int OdontoCod { get; set; }

    public int DenteCod { get; set; }

    public int FaceCod { get; set; }

    public string FaceSituacaoCod { get; set; } = null!;
}
