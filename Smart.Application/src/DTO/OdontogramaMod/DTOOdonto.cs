/*
 * OdontoCod is nullable, while OdontoPac is a plain int that defaults to 0.
 */
namespace Smart.Application.DTO.OdontogramaMod;

public class DTOOdonto
{
    public int? OdontoCod { get; set; }
    public int OdontoPac { get; set; }
}
