namespace Smart.Domain.Entities;

public class Paga
{
    public string PagaApm { get; set; }
    public DateTime? PagaDthr { get; set; }
    public int? PagaNum { get; set; }
    public string PagaDthrCasoNecessite { get; set; }
    public DateTime? PagaDthrSaidaAntigo { get; set; }
    public DateTime? PagaDthrRecebAntigo { get; set; }
    public DateTime? PagaDthrFimAntigo { get; set; }
    public string PagaEquipeAnteriorAntigo { get; set; }
    public DateTime? PagaDthrUltimaAdicaoEquipeResp { get; set; }
}
