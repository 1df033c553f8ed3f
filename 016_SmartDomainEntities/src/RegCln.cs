namespace Smart.Domain.Entities;

public class RegCln
{
    public int? RclPacReg { get; set; }
    public DateTime? RclDth { get; set; }
    public int? RclDscCod { get; set; }
    public int? RclAtrNum { get; set; }
}
