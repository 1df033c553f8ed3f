/*
 * Describes one item of an Orp, as listed in DTOOrcamento.dtoIops. It holds Iop fields for type,
 * code, quantity, value, status and percentages, then display and linkage fields.
 */
namespace Smart.Application.DTO.Orcamento
{
    public class DTOOrcamentoItem
    {
        public int IopNum { get; set; }
        public string? IopSmkTipo { get; set; }
        public string? IopSmkCod { get; set; }
        /// <summary>
        /// IopQtde and IopValor are non-nullable decimals that default to 0, while the two
        /// percentage fields are decimal? and stay null when absent.
        /// </summary>
        public decimal IopQtde { get; set; }
        public decimal IopValor { get; set; }
        public string? IopStatus { get; set; }
        public string? IopOdontoProcedStatus { get; set; }
        public decimal? IopPercReducVlrBase { get; set; }
        public decimal? IopPercDesconto { get; set; }
        public int? OdontoPlanoCod { get; set; }
        public int? uniqueId { get; set; }
       
        public string? SmkNome { get; set; }
        public string? SmkRot { get; set; }
        public string? local { get; set; }
        public int? DenteCod { get; set; }
        public int? SrvPctFatCod { get; set; }
        /// <summary>
        /// SmkCod and SmkTipo are separate from IopSmkCod and IopSmkTipo, and no code here links
        /// the two pairs. Mapping must fill the pair the consumer reads.
        /// </summary>
        public string SigtapCodigo { get; set; }
        public string Sigla { get; set; }
        public string CodigoEspTratamento { get; set; }
        public string SmkCod { get; set; }
        public string SmkTipo { get; set; }
        public string EspTratDesc { get; set; }
        public string LocalDescricao { get; set; }
        public DateTime? IopDthr { get; set; }
        public string QtdSolic { get; set; }
        public string QtdAprov { get; set; }
        public string QtdProgr { get; set; }
        public decimal Total { get; set; }
        public string IopSituacao { get; set; }
        public int? PctMcnCod { get; set; }
        public string PctMcnDesc { get; set; }
        public int? ItemCabId { get; set; }
        public int? PacAtnCod { get; set; }
        public int? FdpPctCod { get; set; }
    }
}
