/*
 * Side-panel origin with its type code and text and an IsDente flag; Itens starts as an empty
 * list.
 */
namespace Smart.Application.DTO.OdontogramaMod;

public class DTOQuadroLateralOrigem
{
    public int Tipo { get; set; }
    public string TipoTexto { get; set; }
    public bool IsDente { get; set; }
    public List<DTOQuadroLateralItem> Itens { get; set; } = new List<DTOQuadroLateralItem>();
}
