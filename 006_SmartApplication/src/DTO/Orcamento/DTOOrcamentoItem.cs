namespace Smart.Application.DTO.Orcamento
{
    /// <summary>
    /// Estimate line item. Quantity and value are non-nullable, so an unset value reads as zero.
    /// </summary>
    public class DTOOrcamentoItem
    {
        public int IopNum { get; set; }
        public string? IopSmkTipo { get; set; }
        public string? IopSmkCod { get; set; }
        public decimal IopQtde { get; set; }
        public decimal IopValor { get; set; }
        public string? IopStatus { get; set; }
        public string? IopOdontoProcedStatus { get; set; }
        public decimal? IopPercReducVlrBase { get; set; }
        /// <summary>
        /// Nullable, so "no discount" is kept apart from an explicit zero percent.
        /// </summary>
        public decimal? IopPercDesconto { get; set; }
        public int? OdontoPlanoCod { get; set; }
        /// <summary>
        /// Nullable key the client uses to tell apart items that do not have an IopNum yet.
        /// </summary>
        public int? uniqueId { get; set; }
       
        public string? SmkNome { get; set; }
        public string? SmkRot { get; set; }
        public string? local { get; set; }
        public int? DenteCod { get; set; }
    }
}
