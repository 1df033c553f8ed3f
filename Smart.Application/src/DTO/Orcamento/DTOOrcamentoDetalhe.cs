/*
 * Combines optional Orp, TdcMtv, Usr, Psv and Str entities with flattened values for one OrpNum.
 * These include totals, status, quantity strings, grade and proposta lists, and a
 * DTOOrcamentoCabecalho.
 */
namespace Smart.Application.DTO.Orcamento
{
    public class DTOOrcamentoDetalhe
    {
        public Domain.Entities.Orp? orcamento { get; set; }
        public Domain.Entities.TdcMtv? tdcMtv { get; set; }
        public Domain.Entities.Usr? usuario { get; set; }
        public Domain.Entities.Psv? prestador { get; set; }
        public Domain.Entities.Str? unidade { get; set; }
        public int OrpNum { get; set; }
        public DateTime OrpDthr { get; set; }
        public int? PacCod { get; set; }
        public string PacNome { get; set; }
        /// <summary>
        /// Nothing here derives OrpValTotal from OrpValOrig and OrpValDesc, so whoever fills the
        /// object must keep the three consistent.
        /// </summary>
        public decimal OrpValOrig { get; set; }
        public decimal OrpValDesc { get; set; }
        public decimal OrpValTotal { get; set; }
        public string OrpStatus { get; set; }
        public string OrpQtdMedAprov { get; set; }
        public string OrpQtdMedProgr { get; set; }
        public DateTime? OrpPropDthr { get; set; }
        public int OrpFaturarPlano { get; set; }
        public string OrpFilaEspera { get; set; }
        public List<DTOOrcamentoGrade> Grades { get; set; }
        public List<DTOOrcamentoProposta> Propostas { get; set; }
        public string Subtitulo { get; set; }
        public DTOOrcamentoCabecalho Cabecalho { get; set; }
    }
}
