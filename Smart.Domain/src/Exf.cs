/*
 * Pairs an int code with a decimal code. ExfExmCod has the same decimal type as Exm.ExmCod.
 */
namespace Smart.Domain.Entities;

public partial class Exf
{
    public int ExfPsvCod { get; set; }

    public decimal ExfExmCod { get; set; }
}
