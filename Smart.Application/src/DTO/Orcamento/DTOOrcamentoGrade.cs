/*
 * Groups budget items under one PctMcn code; Itens has no initializer and stays null until it is
 * set.
 */
namespace Smart.Application.DTO.Orcamento;

public class DTOOrcamentoGrade
{
    public int? ItemCabId { get; set; }
    public int? PctMcnCod { get; set; }
    public string PctMcnDesc { get; set; }
    public List<DTOOrcamentoItem> Itens { get; set; }
}
