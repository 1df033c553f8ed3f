/*
 * Proposal, close-verification and close-authorization steps, each a nullable date-time paired
 * with a login, plus SitPlanoAprovSn as a string.
 */
namespace Smart.Application.DTO.Orcamento;

public class DTOOrcamentoProposta
{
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
