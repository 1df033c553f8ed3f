/*
 * Holds one Sit row, where SitCod and SitNome are null until set. Three DateTime? members each sit
 * beside a string: SitPropDthr beside SitProp, and SitCloseVerDthr and SitCloseAutDthr beside
 * their UsrLogin strings. SitOrpNum has the int? type of Rcl.RclOrpNum.
 */
namespace Smart.Domain.Entities;

public class Sit
{
    public string SitCod { get; set; } = null!;

    public string SitNome { get; set; } = null!;

    public string? SitStatus { get; set; }

    public string? SitMotivo { get; set; }
    public int? SitOrpNum { get; set; }
    public int? SitReg { get; set; }
    public string SitUsrLogin { get; set; }
    public DateTime? SitPropDthr { get; set; }
    public string SitProp { get; set; }
    public DateTime? SitCloseVerDthr { get; set; }
    public string SitCloseVerUsrLogin { get; set; }
    public DateTime? SitCloseAutDthr { get; set; }
    public string SitCloseAutUsrLogin { get; set; }
    public string SitPlanoAprovSn { get; set; }
}
