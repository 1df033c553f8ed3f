namespace Smart.Domain.Entities;

public class Axm
{
    public string AxmStatus { get; set; }
    public int? AxmPac { get; set; }
    public string AxmHsp { get; set; }
    public string AxmPsc { get; set; }
}
