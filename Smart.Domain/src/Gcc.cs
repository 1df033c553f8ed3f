/*
 * Holds values as plain auto-properties; GccCod and GccDescr are non-nullable with null!
 * initializers, and most other members accept null.
 */
namespace Smart.Domain.Entities
{
    public partial class Gcc
    {
        public string GccCod { get; set; } = null!;
        public string GccDescr { get; set; } = null!;
        public string? GccStrCod { get; set; }
        public string? GccDefault { get; set; }
        public string? GccCcrBanco { get; set; }
        public string? GccDelLogica { get; set; }
        public string? GccCcrColigMatriz { get; set; }
        public string? GccCcrColig { get; set; }
        public string? GccCodGrupo { get; set; }
        public int? GccPcaCod { get; set; }
        public string? GccIndContab { get; set; }
        /// <summary>
        /// Nullable int, so an absent value reads as null rather than 0; the class enforces no
        /// range, so any int, including 0 or a negative value, is stored.
        /// </summary>
        public int? GccDiaVencIss { get; set; }
        public string? GccContabFilial { get; set; }
        public string? GccCnvPrt { get; set; }
        public string? GccSerieNfF { get; set; }
        public string? GccSerieNfJ { get; set; }
        public string? GccCcrBoleto { get; set; }
        public int? GccNatJId { get; set; }
        public string? GccAgdPleres { get; set; }
        public int? GccCodTotvs { get; set; }
        public string? GccIndBoaconsulta { get; set; }
        public string? GccBoaconsultaId { get; set; }
        public System.DateTime? GccDthrAlter { get; set; }
        public System.DateTime? GccDthrEnvioBoaconsulta { get; set; }
        public string? GccIndBoaConsultaWl { get; set; }
        public string? GccBoaconsultaIndAtivo { get; set; }
        public string? GccApiAgenda { get; set; }        
        /// <summary>
        /// This member, GccAgeHml and GCpSmkCodigoOdo are non-nullable strings without an
        /// initializer, so each is null on a new instance until assigned.
        /// </summary>
        public string GCpCnv { get; set; }
        public int? GccPac { get; set; }
        public string GccAgeHml { get; set; }
        public string GCpSmkCodigoOdo { get; set; }
    }
}
