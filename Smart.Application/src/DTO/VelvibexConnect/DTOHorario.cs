/*
 * A time range given as two strings, dataHoraDe and dataHoraPara, not as DateTime.
 */
namespace Smart.Application.DTO.VelvibexConnect;

public class DTOHorario
{
    public string dataHoraDe { get; set; }
    public string dataHoraPara { get; set; }
}
