/*
 * One Bvi entry: BviCod, BviNome and BviStatus strings and a decimal BviOrdem.
 */
namespace Smart.Application.DTO.Usuario;

public class DTOBviResumo
{
    public string BviCod { get; set; }
    public string BviNome { get; set; }
    public decimal BviOrdem { get; set; }
    public string BviStatus { get; set; }
}
