/*
 * Pairs an int CsmkCod with a required description string.
 */
namespace Smart.Domain.Entities;

public class Csmk
{
    public int CsmkCod { get; set; }

    public string CsmkDesc { get; set; } = null!;
}
