/*
 * Carries PatCod and PatNome as plain strings for one allergy spreadsheet row.
 */
namespace Smart.Application.DTO.Clinico;

public class DTOSaidaExcelAlergia
{
    public string PatCod { get; set; }
    public string PatNome { get; set; }
}
