namespace Smart.Business.DTO.Orcamento
{
    /// <summary>
    /// DTO para item do orcamento
    /// </summary>
    public class DTOOrcamentoItem
    {
        /// <summary>
        /// Numero do orçamento
        /// </summary>
        public int IopNum { get; set; }

        /// <summary>
        /// Tipo de cobrança
        /// </summary>
        public string IopSmkTipo { get; set; }

        /// <summary>
        /// Codigo do procedimento / pacote / kit
        /// </summary>
        public string IopSmkCod { get; set; }

        /// <summary>
        /// Quantidade do item a ser executado
        /// </summary>
        public decimal IopQtde { get; set; }

        /// <summary>
        /// Valor unitário do item a ser executado
        /// </summary>
        public decimal IopValor { get; set; }

        /// <summary>
        /// Status do orcamento_item
        /// </summary>
        public string IopStatus { get; set; }

        /// <summary>
        /// Status do procedimento odonto
        /// </summary>
        public string IopOdontoProcedStatus { get; set; }

        /// <summary>
        /// Percentual de rateio do procedimento - Valor do Rateio do Procedimento / Valor do Orçamento
        /// </summary>
        public decimal? IopPercReducVlrBase { get; set; }

        /// <summary>
        /// Percentual de desconto do procedimento para rateio de desconto por item
        /// </summary>
        public decimal? IopPercDesconto { get; set; }

        /// <summary>
        /// Código do plano odontológico
        /// </summary>
        public int? OdontoPlanoCod { get; set; }

        /// <summary>
        /// Numero para identificacao unica
        /// </summary>
        public int? uniqueId { get; set; }

        /// <summary>
        /// Nome do procedimento / pacote / kit
        /// </summary>
        public string? SmkNome { get; set; }

        /// <summary>
        /// Rotina do procedimento / pacote / kit
        /// </summary>
        public string? SmkRot { get; set; }

        /// <summary>
        /// Local do procedimento / pacote / kit
        /// </summary>
        public string? local { get; set; }
        /// <summary>
        /// Número FDI do dente do procedimento
        /// </summary>
        public int? denteFdi { get; set; }
    }
}
