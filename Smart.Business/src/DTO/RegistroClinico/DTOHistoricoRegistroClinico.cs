/*
 * History row for one Rcl. The string members are non-nullable but have no initializer, so they
 * hold null until they are assigned.
 */
namespace Smart.Business.DTO.RegistroClinico;

public class DTOHistoricoRegistroClinico
{
    public string RclTpCod { get; set; }
    public DateTime RclDtHr { get; set; }
    public string RclCod { get; set; }
    public string NomePrestador { get; set; }
    public string NomeServico { get; set; }
    public string Status { get; set; }
    public int NumeroAtendimento { get; set; }
    public string NomeGrupo { get; set; }
    
    public int PacReg { get; set; }
}
