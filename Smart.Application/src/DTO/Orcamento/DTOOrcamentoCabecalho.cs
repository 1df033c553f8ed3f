/*
 * OrpNum and PlanoCod are nullable, while NumOrcamento, Paciente and DataOrcamento default to 0 or
 * DateTime.MinValue when unset; the two OrpQtd fields are strings.
 */
namespace Smart.Application.DTO.Orcamento;

public class DTOOrcamentoCabecalho
{
    public int? OrpNum { get; set; }
    public string SerieOPP { get; set; }
    public int NumOrcamento { get; set; }
    public DateTime DataOrcamento { get; set; }
    public int Paciente { get; set; }
    public string PacienteNome { get; set; }
    public int? PlanoCod { get; set; }
    public string PlanoNome { get; set; }
    public string OrcamentoStatus { get; set; }
    public string OrpQtdMedAprov { get; set; }
    public string OrpQtdMedProgr { get; set; }
    public DateTime? OrpPropDthr { get; set; }
    public string OrpFilaEspera { get; set; }
}
