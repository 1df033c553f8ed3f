/*
 * Every field is nullable, so an unknown value stays null rather than 0; RclOsmSerie is a short,
 * and RclDthr is the only date-time.
 */
namespace Smart.Application.DTO.OdontogramaMod;

public class DTORcl
{
    public short? RclOsmSerie { get; set; }
    public int? RclOsm { get; set; }
    public int? RclNum { get; set; }
    public int? ReclTpcod { get; set; }
    public string RclCod { get; set; }
    public DateTime? RclDthr { get; set; }
    public string RclStatus { get; set; }
    public string RclPara { get; set; }
    public int? RclSmm { get; set; }
    public int? RclPac { get; set; }
    public string RclAuditUsuario { get; set; }
}
