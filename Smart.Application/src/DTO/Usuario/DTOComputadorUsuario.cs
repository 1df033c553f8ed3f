/*
 * HostCod and HostDescr, both nullable strings.
 */
namespace Smart.Application.DTO.Usuario;

public class DTOComputadorUsuario
{
    public string? HostCod { get; set; }
    public string? HostDescr { get; set; }
}
