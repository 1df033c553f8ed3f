namespace Smart.Domain.Entities;

public class Dststip
{
    public DateTime? DtpCodigo { get; set; }
    public string DstCodigo { get; set; }
}
