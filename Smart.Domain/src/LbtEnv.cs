/*
 * Holds an int id; every other field may be null.
 */
namespace Smart.Domain.Entities;

public class LbtEnv
{
    public int LbtEnvId { get; set; }

    public int? LbtEnvPacReg { get; set; }

    public int? LbtEnvLbtId { get; set; }

    public DateTime? LbtEnvDthr { get; set; }

    public string? LbtEnvLog { get; set; }
}
