/*
 * Holds two ints and a short, then three required and four optional strings, with no behaviour;
 * the required strings start null until set.
 */
namespace Smart.Domain.Entities;

public class Met
{
    public int MetDscCod { get; set; }

    public short MetAtrNum { get; set; }

    public int MetCod { get; set; }

    public string MetDescr { get; set; } = null!;

    public string MetStatus { get; set; } = null!;

    public string MetUnid { get; set; } = null!;

    public string? MetSaudedCod { get; set; }

    public string? MetObs { get; set; }

    public string? MetStimedCod { get; set; }

    public string? MetDescExtendida { get; set; }
}
