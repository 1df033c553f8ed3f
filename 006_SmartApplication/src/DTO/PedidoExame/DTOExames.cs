namespace Smart.Application.DTO.PedidoExame;

public class DTOExames
{
    public decimal ExmCod { get; set; }
    public string ExmNome { get; set; }
    public string ExmTipo { get; set; }
    public string ExmSmkTipo { get; set; }
    public string ExmSmkCod { get; set; }
    public string ExmRot { get; set; }
    public string ExmIndLiberado { get; set; }
    public int? ExmQtdeDef { get; set; }
    public int? psvCod { get; set; }
    public string? ExmPedInterno { get; set; }
    public string? ExmCodConv { get; set; }
    public int? FdlId { get; set; }
}
