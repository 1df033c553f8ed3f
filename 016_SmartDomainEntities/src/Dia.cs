namespace Smart.Domain.Entities;

public class Dia
{
    public int? DiaPacReg { get; set; }
    public DateTime? DiaDth { get; set; }
    public int? DiaCidCod { get; set; }
}
