namespace Smart.Domain.Entities;

public class Movi
{
    public int? MoviCod { get; set; }
}
