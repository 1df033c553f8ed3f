/*
 * Every field is a string, LmedQtd included, so quantities are not numeric in this class.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOLmedItem
{
    public string LmedAdpTipo { get; set; }
    public string LmedAdpCod { get; set; }
    public string LmedMat { get; set; }
    public string LmedTipo { get; set; }
    public string LmedQtd { get; set; }
    public string LmedAprq { get; set; }
}
