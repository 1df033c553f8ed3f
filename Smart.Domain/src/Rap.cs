namespace Smart.Domain.Entities;

public class Rap
{
    public string RapCod { get; set; }
    public int? RapTopCod { get; set; }
}
