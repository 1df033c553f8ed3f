/*
 * RclExmCod and RclLagCod are nullable ints and every other field is a string; RclDtObs carries a
 * date only as text.
 */
namespace Smart.Application.DTO.Prestador;

public class DtoPendencia
{
    public string RclCod { get; set; }
    public string RclReq { get; set; }
    public int? RclExmCod { get; set; }
    public string RclSmk { get; set; }
    public int? RclLagCod { get; set; }
    public string RclGes { get; set; }
    public string RclPreLiom { get; set; }
    public string RclPreLiomLog { get; set; }
    public string ExmDescr { get; set; }
    public string RclAss { get; set; }
    public string RclRap { get; set; }
    public string RclRea { get; set; }
    public string RclLaudo { get; set; }
    public string RclMotRev { get; set; }
    public string RclStatus { get; set; }
    public string RclLogin { get; set; }
    public string RclStatusValidacao { get; set; }
    public string RclObs { get; set; }
    public string RclDtObs { get; set; }
}
