namespace Smart.Domain.Entities;

/// <summary>
/// Nullable PacReg, TrxCod and two date-times, DthrColeta and DthrVal, plus the ResLabUsrVal
/// string.
/// </summary>
public class ResLab
{
    public int? ResLabPacReg { get; set; }
    public DateTime? ResLabDthrColeta { get; set; }
    public int? ResLabTrxCod { get; set; }
    public string ResLabUsrVal { get; set; }
    public DateTime? ResLabDthrVal { get; set; }
}
