/*
 * The attendance type in prescription history, carrying only tipAtdDes.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOHistoricoPrescricaoTipoAtendimento
{
    public string tipAtdDes { get; set; }
}
