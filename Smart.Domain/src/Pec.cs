namespace Smart.Domain.Entities;

/// <summary>
/// Nullable PacReg, date-time and decimal number, plus the PecLetExt and PecObs strings.
/// </summary>
public class Pec
{
    public int? PecPacReg { get; set; }
    public DateTime? PecDth { get; set; }
    public string PecLetExt { get; set; }
    public string PecObs { get; set; }
    public decimal? PecNum { get; set; }
}
