namespace Smart.Application.DTO.VelvibexConnect;

public class DTOHorario
{
    public DateTime? dataHoraDe { get; set; }
    public string dataHoraPara { get; set; }
}
