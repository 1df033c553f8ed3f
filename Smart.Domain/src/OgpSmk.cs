/*
 * Holds an OgpSmk row for an OgpId with required type, code and status strings.
 * OdontoProcedimentoCod is optional, and OdontoGrupoProcedimentoCod starts null.
 */
namespace Smart.Domain.Entities;

public partial class OgpSmk
{
    public int OgpId { get; set; }

    public string OgpSmkTipo { get; set; } = null!;

    public string OgpSmkCod { get; set; } = null!;

    public string OgpSmkStatus { get; set; } = null!;
    public int? OdontoProcedimentoCod { get; set; }
    public string OdontoGrupoProcedimentoCod { get; set; }
}
