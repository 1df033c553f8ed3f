/*
 * Carries a procedure group in two property sets, the short Ogp fields and the longer
 * OdontoGrupoProcedimento fields. It also holds an optional convenio code and name, and audit
 * timestamps and operators.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoGrupoProcedimento
    {
        public int OgpId { get; set; }
        public string OgpDescr { get; set; }
        public string OgpStatus { get; set; }
        public string OdontoGrupoProcedimentoCod { get; set; }
        public int? ConvenioCod { get; set; }
        public string? NomeConvenio { get; set; }
        public string OdontoGrupoProcedimentoDescricao { get; set; }
        public string OdontoGrupoProcedimentoStatus { get; set; }
        /// <summary>
        /// Both timestamps are nullable and stay null when unset, so display code must handle them.
        /// </summary>
        public DateTime? OdontoGrupoProcedimentoDthrLan { get; set; }
        public DateTime? OdontoGrupoProcedimentoDthrAlt { get; set; }
        public string OdontoGrupoProcedimentoOperadorLan { get; set; }
        public string OdontoGrupoProcedimentoOperadorAlt { get; set; }
    }
}
