namespace Smart.Domain.Entities;

public class Exrs
{
    public int? ExrsItemTip { get; set; }
    public string ExrsItem { get; set; }
}
