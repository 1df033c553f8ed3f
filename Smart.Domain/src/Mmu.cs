/*
 * Holds an int, two required strings and an optional order; MmuTot has no initializer and holds
 * null until assigned.
 */
namespace Smart.Domain.Entities;

public class Mmu
{
    public int MmuPsvCod { get; set; }

    public string MmuTip { get; set; } = null!;

    public string MmuCod { get; set; } = null!;

    public int? MmuOrdem { get; set; }
    public string MmuTot { get; set; }
}
