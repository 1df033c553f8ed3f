namespace Smart.Domain.Entities;

/// <summary>
/// Pairs a nullable PacReg with a CidCodigo string, with no logic.
/// </summary>
public class PacCid
{
    public int? PacReg { get; set; }
    public string CidCodigo { get; set; }
}
