namespace Smart.Domain.Entities;

/// <summary>
/// Record with a nullable PacReg, start and end date-times, required RclDscCod and RclAtrNum that
/// default to zero, login and note strings, and the RclInt, RclDouble, RclDate and RclText value
/// fields. RclInt and RclDouble are typed as strings; only RclDate has a date type.
/// </summary>
public class RegCln
{
    public int? RclPacReg { get; set; }
    public DateTime? RclDth { get; set; }
    public int RclDscCod { get; set; }
    public short RclAtrNum { get; set; }
    public string? RclUsrLogin { get; set; }
    public string RclObm { get; set; }
    public string RclObs { get; set; }
    public DateTime? RclDthrFim { get; set; }
    public string RclLogin { get; set; }
    public string RclInt { get; set; }
    public string RclDouble { get; set; }
    public DateTime? RclDate { get; set; }
    public string RclText { get; set; }
}
