/*
 * Required decimal IpNum, which defaults to zero, plus nullable integer ids and strings including
 * IpObservacao.
 */
namespace Smart.Domain.Entities;

public class Ip
{
    public int? IpRioId { get; set; }
    public string IpHepid { get; set; }
    public int? IpPacReg { get; set; }
    public decimal IpNum { get; set; }
    public string IpStrCod { get; set; }
    public int? IpHspNum { get; set; }
    public string IpObservacao { get; set; }
}
