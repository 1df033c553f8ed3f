namespace Smart.Domain.Entities;

public class Let
{
    public int? LetCod { get; set; }
}
