/*
 * Carries one record with an optional paciente, several string and nullable number fields, four
 * decimal amounts and an optional list of procedimentos items. It only holds values: nothing
 * computes valorPagar or descontoValor from valorBruto and descontoPercentual. Any relation among
 * the amounts must be kept by the code that fills them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.VelvibexConnect;

public class DTOOrcamentoVelvibexConnect
{
    public paciente? paciente { get; set; }
    public string orcamentoCodigo { get; set; }
    public string? orcamentoCodigoExterno { get; set; }
    /// <summary>
    /// orcamentoData is a non-nullable DateTime, so when unset it reads DateTime.MinValue, while
    /// dataVencimento is nullable.
    /// </summary>
    public DateTime orcamentoData { get; set; }
    public string? orcamentoObservacao { get; set; }
    public string orcamentoStatus { get; set; }
    public short? atendimentoSerie { get; set; }
    public int? atendimentoNumero { get; set; }
    public int? agendamentoCodigo { get; set; }
    public string prestadorCodigo { get; set; }
    public string prestadorNome { get; set; }

    public string? unidadeCodigo { get; set; }
    public string? unidadeNome { get; set; }
    public string? setorCodigo { get; set; }
    public string? setorNome { get; set; }
    public decimal valorBruto { get; set; }
    public decimal valorPagar { get; set; }
    public decimal descontoPercentual { get; set; }
    public decimal descontoValor { get; set; }
    public string responsavelPagamento { get; set; }
    public bool? precoEmpresa { get; set; }
    public bool? isencao { get; set; }
    public int? isencaoMotivo { get; set; }
    public string? isencaoDescricao { get; set; }
    public string? isencaoObservacao { get; set; }
    public int? projeto { get; set; }
    public string numeroOrcamentoMotivo { get; set; }
    public bool? faturar { get; set; }
    public DateTime? dataVencimento { get; set; }
    public bool? dataVencimentoNaoSeAplica { get; set; }

    /// <summary>
    /// itens is nullable with no initializer, so an instance without items may carry null rather
    /// than an empty list.
    /// </summary>
    public List<procedimentos>? itens{ get; set; }

}

public class paciente
{
    /// <summary>
    /// codigo is a non-nullable int, so an unset paciente reports 0. nomeSocial and nomeMae are
    /// non-nullable strings that still start as null.
    /// </summary>
    public int codigo { get; set; }
    public string codigoExterno { get; set; }
    public string nome { get; set; }
    public string nomeSocial { get; set; }
    public string nomeMae { get; set; }
    public string? sexo { get; set; }
    public DateTime? dataNascimento { get; set; }
    public string? telefone { get; set; }
    public string? categoriaNome { get; set; }
    public string? classificacaoNome { get; set; }
    public string? tipoNome { get; set; }
}

public class procedimentos
{
    public int itemCodigo { get; set; }
    public string itemServicoCodigo { get; set; }
    public string itemServicoNome { get; set; }
    public int itemServicoQtd { get; set; }
    /// <summary>
    /// Nothing here multiplies itemServicoValor by itemServicoQtd or adds the items up into
    /// valorBruto.
    /// </summary>
    public decimal itemServicoValor { get; set; }
    public string? itemDenteSelecionado { get; set; }
    public string? itemFacesLocal { get; set; }
    public List<string>? itemFacesOdontologicos { get; set; }
}
