namespace Smart.Domain.Entities;

public class Req
{
    public string ReqCriadoPor { get; set; }
}
