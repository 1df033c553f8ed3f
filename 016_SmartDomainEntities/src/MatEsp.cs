namespace Smart.Domain.Entities;

public class MatEsp
{
    public int? MatCod { get; set; }
}
