namespace Smart.Domain.Entities;

/// <summary>
/// Required ReqCriadoPor defaulting to zero, ReqCod and ReqCid strings, nullable ReqPac and
/// ReqDtCriacao.
/// </summary>
public class Req
{
    public int ReqCriadoPor { get; set; }
    public string ReqCod { get; set; }
    public string ReqCid { get; set; }
    public int? ReqPac { get; set; }
    public DateTime? ReqDtCriacao { get; set; }
}
