/*
 * Holds an Orpag row with required OrpagStrSolic and OrpagCnvCod strings, null until set. The rest
 * are optional, including the int? OrpagEmpCod and OrpagPac.
 */
namespace Smart.Domain.Entities;

public partial class Orpag
{
    public string OrpagStrSolic { get; set; } = null!;

    public string OrpagCnvCod { get; set; } = null!;

    public string? OrpagTissGuia { get; set; }

    public string? OrpagTissCodOper { get; set; }

    public int? OrpagEmpCod { get; set; }

    public string? OrpagStrSolicIndAll { get; set; }
    public int? OrpagPac { get; set; }
}
