namespace Smart.Domain.Entities;

public class Ags
{
    public string AgsStatus { get; set; }
    public int? AgsPac { get; set; }
    public string AgsHsp { get; set; }
    public string AgsPsc { get; set; }
}
