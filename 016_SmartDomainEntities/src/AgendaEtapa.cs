namespace Smart.Domain.Entities;

public class AgendaEtapa
{
    public int? Agm_etp_cod { get; set; }
}
