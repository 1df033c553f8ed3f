/*
 * Holds five required strings followed by seven optional ones, with no methods. The Ind-prefixed
 * fields are strings rather than bool, so the class does not limit them to two values.
 */
namespace Smart.Domain.Entities;

public class Leg
{
    public string LegCod { get; set; } = null!;

    public string LegDescr { get; set; } = null!;

    public string LegStatus { get; set; } = null!;

    public string LegStrCod { get; set; } = null!;

    public string LegTipo { get; set; } = null!;

    public string? LegChaveSline { get; set; }

    public string? LegIndSlineMreq { get; set; }

    public string? LegSigla { get; set; }

    public string? LegCodExterno { get; set; }

    public string? LegIndPrint { get; set; }

    public string? LegWpdCod { get; set; }

    public string? LegIndWebLaudo { get; set; }
}
