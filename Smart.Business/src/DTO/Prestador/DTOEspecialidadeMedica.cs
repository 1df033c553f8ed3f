/*
 * Holds a specialty code, a name and an EsmCodRqe value, all as optional strings.
 */
namespace Smart.Business.DTO.Prestador;

public class DTOEspecialidadeMedica
{
    public string? EspCod { get; set; }

    public string? EspNome { get; set; }

    public string? EsmCodRqe { get; set; }
}
