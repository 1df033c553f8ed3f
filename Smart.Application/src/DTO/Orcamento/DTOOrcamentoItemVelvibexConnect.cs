/*
 * Holds one item row in two forms: optional references to Orp, Iop and Smk entities, and a flat
 * set of text, decimal and flag fields. The repository's ObterItensOrcamentoAsync returns a list
 * of these for a given number. Nothing in the class keeps the two forms in step.
 */
using Smart.Domain.Entities;

namespace Smart.Application.DTO.Orcamento
{
    public class DTOOrcamentoItemVelvibexConnect
    {
        public Orp? orcamento { get; set; }
        public Iop? iop { get; set; }
        public Smk? smk { get; set; }

      
        /// <summary>
        /// These non-nullable strings have no initializer, so any left unset are still null at
        /// runtime; Quantidade and ValorUni read as 0.
        /// </summary>
        public string CodigoSmk { get; set; }
        public string DescricaoProc { get; set; }
        public string TabelaProc { get; set; }
        public string TabelaProcCodigo { get; set; }
        public string Sigla { get; set; }
        public string CodigoProcedimento { get; set; }
        public string Observacao { get; set; }
        public decimal Quantidade { get; set; }
        public string SerieOsm { get; set; }
        public string NumeroOsm { get; set; }
        public decimal ValorUni { get; set; }
        public string SmkCod { get; set; }
        public string SmkTipo { get; set; }
        public string CodigoPlano { get; set; }
        public string ContratadoSerie { get; set; }
        public int? ContratadoNum { get; set; }
        public string CodigoExecutante { get; set; }
        public string ExecutanteTipo { get; set; }
        public bool AdicionarFdpGlosa { get; set; }
        public string Status { get; set; }
    }
}
