/*
 * One price-calculation component: Tipo and Codigo strings, a decimal Quantidade and a Repete
 * string.
 */
namespace Smart.Application.DTO.TabelaDePreco;

public class DTOComponenteCalculoPreco
{
    public string Tipo { get; set; }
    public string Codigo { get; set; }
    public decimal Quantidade { get; set; }
    public string Repete { get; set; }
}
