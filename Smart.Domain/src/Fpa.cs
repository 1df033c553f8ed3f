/*
 * Holds one nullable integer code, FpaCod, and nothing else.
 */
namespace Smart.Domain.Entities;

public class Fpa
{
    public int? FpaCod { get; set; }
}
