/*
 * The codes ReqCod, ReqPac, ReqCid, PsvCod and PsvSemMed are nullable ints, while CidCod is a
 * string; the creation fields ReqDtCriacao and ReqCriadoEm are text.
 */
namespace Smart.Application.DTO.Prestador;

public class DtoRequisicao
{
    public int? ReqCod { get; set; }
    public int? ReqPac { get; set; }
    public int? ReqCid { get; set; }
    public string ReqVnc { get; set; }
    public string ReqCriadoPor { get; set; }
    public string ReqDtCriacao { get; set; }
    public string ReqCriadoEm { get; set; }
    public string ReqEsp { get; set; }
    public string ReqCodigoEsp { get; set; }
    public int? PsvCod { get; set; }
    public string PsvNome { get; set; }
    public string PsvApel { get; set; }
    public int? PsvSemMed { get; set; }
    public string PsvEsp { get; set; }
    public string CidCod { get; set; }
    public string CidDescr { get; set; }
}
