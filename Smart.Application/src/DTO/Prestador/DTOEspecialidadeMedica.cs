/*
 * Three optional strings for one specialty: EspCod, EspNome and EsmCodRqe.
 */
namespace Smart.Application.DTO.Prestador;

public class DTOEspecialidadeMedica
{
    public string? EspCod { get; set; }
    public string? EspNome { get; set; }
    public string? EsmCodRqe { get; set; }
}
