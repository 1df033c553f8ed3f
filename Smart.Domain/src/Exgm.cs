/*
 * Holds one non-nullable decimal code, which defaults to zero.
 */
namespace Smart.Domain.Entities;

public class Exgm
{
    public decimal ExgmCod { get; set; }
}
