namespace Smart.Domain.Entities;

public class Pas
{
    public string PasStatus { get; set; }
    public int? PasPac { get; set; }
    public string PasHsp { get; set; }
    public string PasNumOri { get; set; }
}
