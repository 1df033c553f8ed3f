/*
 * One procedure row for display, with the procedure, tooth and group names, the plan note and the
 * status, all as text.
 */
namespace Smart.Application.DTO.OdontogramaMod;

public class DTOQuadroLateralProcedimentoItem
{
    public string NomeProcedimento { get; set; }
    public string NomeDente { get; set; }
    public string NomeGrupo { get; set; }
    public string ObservacaoPlano { get; set; }
    public string StatusProcedimento { get; set; }
}
