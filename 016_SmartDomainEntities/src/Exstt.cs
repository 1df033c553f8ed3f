namespace Smart.Domain.Entities;

public class Exstt
{
    public int? ExsttCod { get; set; }
}
