/*
 * Describes one record with a list of DTOOdontologiaTratamento entries. Each entry may hold a list
 * of three-string DTOOdontologiaResultado items and a list of strings in faces. Dates are kept as
 * strings throughout, so parsing and format rules belong to whoever reads or writes them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.VelvibexConnect;

public class DTOOdontologiaVelvibexConnect
{
    public int idTratamento { get; set; }
    public int pacienteCodigo { get; set; }
    public string pacienteNome { get; set; }
    public string dataDocumento { get; set; }
    public string dataEncerramento { get; set; }
    public string status { get; set; }
    public int planoPrestadorCodigo { get; set; }
    public string planoPrestadorNome { get; set; }
    /// <summary>
    /// These five members are ints rather than bools, so nothing limits them to 0 or 1.
    /// </summary>
    public int possuiAparelho { get; set; }
    public int possuiContencao { get; set; }
    public int proteseTotalSuperior { get; set; }
    public int proteseTotalnferior { get; set; }
    public int deciduo { get; set; }
    public List<DTOOdontologiaTratamento> tratamento { get; set; }
}

public class DTOOdontologiaTratamento
{
    public string tratamentoDataCadastro { get; set; }
    public string tratamentoDataExecucao { get; set; }
    public int tratamentoDente { get; set; }
    public string? tratamentoLocal { get; set; }
    public string tratamentoStatus { get; set; }
    public string classeTipo { get; set; }
    public string classeCodigo { get; set; }
    public string classeNome { get; set; }
    public string servicoCodigo { get; set; }
    public string servicoNome { get; set; }
    public string categoriaNome { get; set; }
    public string categoriaCodigo { get; set; }
    /// <summary>
    /// atendimentoSerie and atendimentoNumero are non-nullable ints here.
    /// DTOOrcamentoVelvibexConnect uses short? and int? for the same names, and agendamento uses
    /// strings, so moving values between them needs conversion.
    /// </summary>
    public int atendimentoSerie { get; set; }
    public int atendimentoNumero { get; set; }
    public string atendimentoData { get; set; }
    /// <summary>
    /// agendamentoCodigo and orcamentoCodigo are nullable, so 0 and null stay distinguishable.
    /// </summary>
    public int? agendamentoCodigo { get; set; }
    public int? orcamentoCodigo { get; set; }
    public int prestadorCodigo { get; set; }
    public string prestadorNome { get; set; }
    public string documentoData { get; set; }
    public int documentoSerie { get; set; }
    public int documentoNumero { get; set; }
    public string? documentoStatus { get; set; }
    public List<string>? faces { get; set; }
    public List<DTOOdontologiaResultado>? resultado { get; set; }
    public string? base64 { get; set; }
}

public class DTOOdontologiaResultado
{
    public string atributo { get; set; }
    public string valor { get; set; }
    public string codigo { get; set; }
}
