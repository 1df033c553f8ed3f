namespace Smart.Domain.Entities;

/// <summary>
/// Three nullable numbers: a short PsoHspNum and the integers PsoPacReg and PsoNum.
/// </summary>
public class Pso
{
    public short? PsoHspNum { get; set; }
    public int? PsoPacReg { get; set; }
    public int? PsoNum { get; set; }
}
