/*
 * Holds PplId, three optional strings and six non-nullable ints that default to 0. No units are
 * given, and nothing checks how the six values relate.
 */
namespace Smart.Domain.Entities;

public class Ppl
{
    public int PplId { get; set; }

    public string? PplRotulo { get; set; }

    public string? PplDelLogica { get; set; }

    public int PplAltura { get; set; }

    public int PplLargura { get; set; }

    public int PplMDir { get; set; }

    public int PplMEsq { get; set; }

    public int PplMSup { get; set; }

    public int PplMInf { get; set; }

    public string? PplObs { get; set; }
}
