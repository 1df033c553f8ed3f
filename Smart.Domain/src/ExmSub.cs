/*
 * Holds one nullable integer code, ExmSCod, and no other state.
 */
namespace Smart.Domain.Entities;

public class ExmSub
{
    public int? ExmSCod { get; set; }
}
