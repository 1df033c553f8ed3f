/*
 * A patient in prescription history: the name and a nullable birth date.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOHistoricoPrescricaoPaciente
{
    public string pacNom { get; set; }
    public DateTime? pacDatNasc { get; set; }
}
