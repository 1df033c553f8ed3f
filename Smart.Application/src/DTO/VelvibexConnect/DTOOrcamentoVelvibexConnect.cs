/*
 * Carries a budget with its patient and line items. DTOOrcamentoVelvibexConnect nests a paciente,
 * which DTOAgenda reuses, and a list of procedimentos, each with a quantity, a value and tooth and
 * face details. The class only holds values; nothing here computes totals or discounts from the
 * items.
 */
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.VelvibexConnect
{
    public class DTOOrcamentoVelvibexConnect
    {
        public  paciente? paciente { get; set; }
        public string? orcamentoCodigo { get; set; }
        public string? orcamentoCodigoExterno { get; set; }
        /// <summary>
        /// Not nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime orcamentoData { get; set; }
        public string? orcamentoObservacao { get; set; }
        public string? orcamentoStatus { get; set; }
        /// <summary>
        /// Series and number use short? and int?, the same types ObterAgmAsync takes to look up a
        /// booking.
        /// </summary>
        public short? atendimentoSerie { get; set; }
        public int? atendimentoNumero { get; set; }
        public int? agendamentoCodigo { get; set; }
        public string? prestadorCodigo { get; set; }
        public string? prestadorNome { get; set; }
        public string? unidadeCodigo { get; set; }
        public string? unidadeNome { get; set; }
        public string? setorCodigo { get; set; }
        public string? setorNome { get; set; }
        /// <summary>
        /// The four money fields default to 0 and are set independently; no code here ties
        /// valorPagar to valorBruto or the discount.
        /// </summary>
        public decimal valorBruto { get; set; }
        public decimal valorPagar { get; set; }
        public decimal descontoPercentual { get; set; }
        public decimal descontoValor { get; set; }

        public string? responsavelPagamento { get; set; }
        public bool? precoEmpresa { get; set; }
        public bool? isencao { get; set; }
        public int? isencaoMotivo { get; set; }
        public string? isencaoDescricao { get; set; }
        public string? isencaoObservacao { get; set; }
        public int? projeto { get; set; }
        public string? numeroOrcamentoMotivo { get; set; }
        public bool? faturar { get; set; }
        public DateTime? dataVencimento { get; set; }
        public bool? dataVencimentoNaoSeAplica { get; set; }
        /// <summary>
        /// It has no initializer, so the list is null until assigned even though its type is not
        /// nullable.
        /// </summary>
        public List<procedimentos> itens { get; set; }
            
    }

    public class paciente
    {
        /// <summary>
        /// codigo is a plain int and reads 0 when unset.
        /// </summary>
        public int codigo { get; set; }
        public string? codigoExterno { get; set; }
        public string? nome { get; set; }
        public string? nomeSocial { get; set; }
        public string? nomeMae { get; set; }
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
        public string? itemServicoCodigo { get; set; }
        public string? itemServicoNome { get; set; }
        public int itemServicoQtd { get; set; }
        public decimal itemServicoValor { get; set; }
        public string? itemDenteSelecionado { get; set; }
        /// <summary>
        /// The face location is kept both as one string and as the list below; nothing keeps the
        /// two in step.
        /// </summary>
        public string? itemFacesLocal { get; set; }

        public List<string>? itemFacesOdontologicos { get; set; }

    }
}
