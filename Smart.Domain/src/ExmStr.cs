/*
 * Plain ExmStr record: a required string, a decimal code matching Exm.ExmCod's type, and optional
 * members that may stay null.
 */
namespace Smart.Domain.Entities;

public partial class ExmStr
{
    public string ExmEStrSolic { get; set; } = null!;

    public decimal ExmEExmCod { get; set; }

    public int? ExmEPsvFila { get; set; }

    public string? ExmEIndGeraOs { get; set; }

    public string? ExmEMsgGrpDestino { get; set; }
}
