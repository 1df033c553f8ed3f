namespace Smart.Domain.Entities;

public class OdontoHistGeral
{
    public int? PacReg { get; set; }
    public string TipoOdon { get; set; }
}
