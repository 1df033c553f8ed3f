using System;
using System.Collections.Generic;

namespace Smart.Business.DTO.Orcamento
{
    /// <summary>
    /// DTO para orçamento
    /// </summary>
    public class DTOOrcamento
    {
        /// <summary>
        /// Numero do orçamento
        /// </summary>
        public int? OrpNum { get; set; }

        /// <summary>
        /// Paciente
        /// </summary>
        public int OrpPacReg { get; set; }

        /// <summary>
        /// Data orçamento
        /// </summary>
        public DateTime OrpDthr { get; set; }

        /// <summary>
        /// Covenio de origem
        /// </summary>
        public string OrpCnvCod { get; set; }

        /// <summary>
        /// Codigo PSV solicitante
        /// </summary>
        public string OrpStrSolic { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        public string OrpObs { get; set; }

        /// <summary>
        /// Cidade PSV
        /// </summary>
        public string OrpCidCod { get; set; }

        /// <summary>
        /// Serie da OS do requisitante
        /// </summary>
        public short? OrpOsmSerie { get; set; }

        /// <summary>
        /// Numero da OS do requisitantes
        /// </summary>
        public int? OrpOsmNum { get; set; }

        /// <summary>
        /// PSV Solicitante
        /// </summary>
        public int? OrpPsvSolic { get; set; }

        /// <summary>
        /// Plano Origem
        /// </summary>
        public string OrpPlnCod { get; set; }

        /// <summary>
        /// Valor de desconto em %
        /// </summary>
        public decimal OrpDesconto { get; set; }

        /// <summary>
        /// Valor de desconto em R$ rateado
        /// </summary>
        public decimal? OrpValDesc { get; set; }

        /// <summary>
        /// Nome Solicitante
        /// </summary>
        public string OrpStrSolicNome { get; set; }

        /// <summary>
        /// Id da tabela de tipo de desconto
        /// </summary>
        public string OrpTdcCod { get; set; }

        /// <summary>
        /// Data e hora da validade do orcamento
        /// </summary>
        public DateTime? OrpDthrVal { get; set; }

        /// <summary>
        /// Sincronização com o Sistema Sigop
        /// </summary>
        public string? SincronizadoSigop { get; set; }

        /// <summary>
        /// Código do motivo do desconto
        /// </summary>
        public int? OrpTdcMtvCod { get; set; }

        /// <summary>
        /// Observação do desconto
        /// </summary>
        public string OrpTdcObs { get; set; }

        /// <summary>
        /// Responsável financeiro
        /// </summary>
        public string OrpRespFin { get; set; }

        /// <summary>
        /// Origem do preço
        /// </summary>
        public string OrpPrecoEmp { get; set; }

        /// <summary>
        /// Número do orçamento de pagamento
        /// </summary>
        public string OrpNumOrcPag { get; set; }

        /// <summary>
        /// Codigo da Empresa do Contrato
        /// </summary>
        public int? OrpEmpCodCtr { get; set; }

        /// <summary>
        /// Fatura
        /// </summary>
        public string OrpFat { get; set; }

        /// <summary>
        /// Data Vencimento Orçamento
        /// </summary>
        public DateTime? OrpDthrVenc { get; set; }

        /// <summary>
        /// Login do usuário que cancelou o orçamento
        /// </summary>
        public string OrpLoginCanc { get; set; }

        /// <summary>
        /// Data/Hora do cancelamento do orçamento
        /// </summary>
        public DateTime? OrpCancDt { get; set; }

        /// <summary>
        /// Número do Orçamento Origem
        /// </summary>
        public string OrpNumExternoAlfa { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string OrpStatus { get; set; }

        /// <summary>
        /// Número da internação
        /// </summary>
        public short? OrpHsp { get; set; }

        /// <summary>
        /// Numero para identificacao unica
        /// </summary>
        public int? encId { get; set; }

        /// <summary>
        /// Indicador de edicao
        /// </summary>
        public bool? editOpr { get; set; }

        /// <summary>
        /// Data de início do orçamento
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DateTime? dataInicio { get; set; }

        /// <summary>
        /// Data de fim do orçamento
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public DateTime? dataFim { get; set; }

        /// <summary>
        /// Busca resumida do dados do orçamento
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool? buscaResumida { get; set; }

        /// <summary>
        /// Lista de Orçamentos Origem
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int?[] orpNums { get; set; } = [];

        /// <summary>
        /// Lista de itens de orçamento
        /// </summary>
        public List<DTOOrcamentoItem> dtoIops { get; set; }
    }
}
