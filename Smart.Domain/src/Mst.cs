/*
 * Integer code that defaults to zero, with an optional description.
 */
namespace Smart.Domain.Entities;

public class Mst
{
    public int MstCod { get; set; }

    public string? DescMst { get; set; }
}
