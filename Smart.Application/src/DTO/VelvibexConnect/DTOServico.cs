/*
 * A procedure code and name pair, both strings.
 */
namespace Smart.Application.DTO.VelvibexConnect;

public class DTOServico
{
    public string procedimentoCodigo { get; set; }
    public string procedimentoNome { get; set; }
}
