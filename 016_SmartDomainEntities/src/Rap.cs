namespace Smart.Domain.Entities;

public class Rap
{
    public int? RapCod { get; set; }
}
