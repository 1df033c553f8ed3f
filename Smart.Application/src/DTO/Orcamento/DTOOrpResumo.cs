/*
 * Defines three small summary shapes made only of nullable strings: DTOOrpCnvResumo,
 * DTOOrpLegResumo and DTOOrpPlnResumo.
 */
namespace Smart.Application.DTO.Orcamento;

public class DTOOrpCnvResumo
{
    public string? CnvCod { get; set; }

    public string? CnvNome { get; set; }
}

public class DTOOrpLegResumo
{
    public string? LegCod { get; set; }

    public string? LegDescr { get; set; }
}

/// <summary>
/// Unlike the other two, this shape carries PlnCnvCod next to its own code and name.
/// </summary>
public class DTOOrpPlnResumo
{
    public string? PlnCod { get; set; }

    public string? PlnCnvCod { get; set; }

    public string? PlnNome { get; set; }
}
