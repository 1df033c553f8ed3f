/*
 * Cnt holds a required string CntTipo, a short CntSerie and an optional int CntNum.
 */
namespace Smart.Domain.Entities;

public partial class Cnt
{
    public string CntTipo { get; set; } = null!;

    public short CntSerie { get; set; }

    public int? CntNum { get; set; }
}
