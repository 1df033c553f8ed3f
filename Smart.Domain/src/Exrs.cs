/*
 * Holds two nullable integers, ExrsItemTip and ExrsItem, with no logic.
 */
namespace Smart.Domain.Entities;

public class Exrs
{
    public int? ExrsItemTip { get; set; }
    public int? ExrsItem { get; set; }
}
