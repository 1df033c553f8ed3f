/*
 * A staff entry in prescription history: nomFun and sigCon, both strings.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOHistoricoPrescricaoFuncionario
{
    public string nomFun { get; set; }
    public string sigCon { get; set; }
}
