/*
 * Models a nested record: DTOAgenda holds a paciente, a list of agendamento entries and an acao,
 * and each agendamento may carry a tempo. The paciente class is shared with
 * DTOOrcamentoVelvibexConnect in the same namespace. Almost every value is a string, including the
 * times in tempo and the data field of acao. Only dataHoraInicial and dataHoraFinal are typed, as
 * nullable DateTime.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.VelvibexConnect;

public class DTOAgenda
{
    /// <summary>
    /// A property named the same as its type, such as paciente paciente, is legal in C#. Inside
    /// these classes the name resolves to either the type or the property depending on how it is
    /// used.
    /// </summary>
    public paciente paciente { get; set; }
    public string? agendamentoSerie { get; set; }
    public string agendamentoNumero { get; set; }
    /// <summary>
    /// The list has no initializer, so it is null until set and callers must check it before
    /// iterating.
    /// </summary>
    public List<agendamento> agendamento { get; set; }
    public acao acao { get; set; }
}
 

public class agendamento
{
    public string agendamentoCodigo { get; set; }
    public DateTime? dataHoraInicial { get; set; }
    public DateTime? dataHoraFinal { get; set; }
    public string? tipoModalidade { get; set; }
    public string? tipoAtendimento { get; set; }
    public string? tipoEmergencia { get; set; }
    public string? tipoEmergenciaObservacao { get; set; }
    public string? encaixe { get; set; }
    public string status { get; set; }
    public string? observacao { get; set; }
    public string? classeTipo { get; set; }
    public string? classeCodigo { get; set; }
    public string classeNome { get; set; }
    public string servicoCodigo { get; set; }
    public string servicoNome { get; set; }
    public string? categoriaCodigo { get; set; }
    public string categoriaNome { get; set; }
    public string prestadorCodigo { get; set; }
    public string prestadorNome { get; set; }
    public string? prestadorNumeroConselho { get; set; }
    public string? prestadorConselho { get; set; }
    public string? prestadorEstadoConselho { get; set; }
    public string convenioCodigo { get; set; }
    public string convenioNome { get; set; }
    public string planoCodigo { get; set; }
    public string planoNome { get; set; }
    public string? projeto { get; set; }
    public string? unidadeCodigo { get; set; }
    public string unidadeNome { get; set; }
    public string? setorCodigo { get; set; }
    public string setorNome { get; set; }
    public string? localCodigo { get; set; }
    public string? localNome { get; set; }
    public string? atendimentoSerie { get; set; }
    public string? atendimentoNumero { get; set; }
    /// <summary>
    /// tempo is also left uninitialized, so reading tempo.prestadorNome on a fresh agendamento
    /// throws NullReferenceException.
    /// </summary>
    public tempo tempo { get; set; }
}

public class tempo
{
    public string prestadorCodigo { get; set; }
    public string prestadorNome { get; set; }
    public string prestadorInicio { get; set; }
    public string prestadorFinal { get; set; }
    public string prestadorTempoTotal { get; set; }
}

public class acao
{
    public string tipo { get; set; }
    public string data { get; set; }
    public string nome { get; set; }
    public string cpf { get; set; }
    public string user { get; set; }
    public string email { get; set; }
}
