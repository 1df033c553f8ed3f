namespace Smart.Domain.Entities;

public class Itbul
{
    public string PatCod { get; set; }
    public string Bul { get; set; }
    public string ItbulDoseAplicada { get; set; }
}
