/*
 * Holds a single string, Agm_etp_cod, with no logic.
 */
namespace Smart.Domain.Entities;

public class AgendaEtapa
{
    public string Agm_etp_cod { get; set; }
}
