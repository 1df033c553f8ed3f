/*
 * A nullable tooth code with its colour given as a hex string and as a name.
 */
namespace Smart.Application.DTO.OdontogramaMod;

public class DTOOdontoDenteCor
{
    public int? DenteCod { get; set; }
    public string CorHexa { get; set; }
    public string CorNome { get; set; }
}
