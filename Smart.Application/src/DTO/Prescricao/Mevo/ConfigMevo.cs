/*
 * Holds one configuration entry as an Id/Valor string pair.
 */
namespace Smart.Application.DTO.Prescricao.Mevo;

public class ConfigMevo
{
    public string Id {get; set;}
    public string Valor { get; set; }
}
