namespace Smart.Domain.Entities;

public class Agr
{
    public int? AgrCod { get; set; }
    public string AgrTipo { get; set; }
}
