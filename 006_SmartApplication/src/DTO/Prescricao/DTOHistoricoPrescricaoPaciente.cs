namespace Smart.Application.DTO.Prescricao;

public class DTOHistoricoPrescricaoPaciente
{
    public string pacNom { get; set; }
    public string pacDatNasc { get; set; }
}
