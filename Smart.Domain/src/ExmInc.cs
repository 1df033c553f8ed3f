/*
 * Plain ExmInc record: a decimal code, an int quantity with no range check, and two required
 * strings that hold null until set.
 */
namespace Smart.Domain.Entities;

public partial class ExmInc
{
    public decimal ExmIExmCod { get; set; }

    public int ExmIQt { get; set; }

    public string ExmISmkTipo { get; set; } = null!;

    public string ExmISmkCod { get; set; } = null!;
}
