namespace Smart.Domain.Entities;

public class Exgm
{
    public int? ExgmCod { get; set; }
}
