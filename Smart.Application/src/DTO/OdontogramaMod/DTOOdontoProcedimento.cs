/*
 * Flat record that joins Ogp identifiers with OdontoProcedimento detail fields, Smk columns and a
 * convenio name and code; it applies no logic.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontoProcedimento
    {
        public int OgpId { get; set; }
        public string OgpDescr { get; set; }
        public string OgpSmkTipo { get; set; }
        public string OgpSmkCod { get; set; }
        public string SmkRot { get; set; }
        public string SmkNome { get; set; }
        /// <summary>
        /// The detail fields are nullable, so a row without detail leaves them null, while OgpId is
        /// a plain int that reads as 0 when unset.
        /// </summary>
        public int? OdontoProcedimentoCod { get; set; }
        public string OdontoProcedimentoDescricao { get; set; }
        public int? OdontoProcedimentoDenteSu { get; set; }
        public int? OdontoProcedimentoDenteSi { get; set; }
        public int? OdontoProcedimentoArcada { get; set; }
        public int? OdontoProcedimentoHemiarco { get; set; }
        public int? OdontoProcedimentoSextante { get; set; }
        public string OdontoProcedimentoOutros { get; set; }
        public string OdontoProcedimentoStatus { get; set; }
        public DateTime? OdontoProcedimentoDthrLan { get; set; }
        public DateTime? OdontoProcedimentoDthrAlt { get; set; }
        public string OdontoProcedimentoOperadorLan { get; set; }
        public string OdontoProcedimentoOperadorAlt { get; set; }
        public string OdontoGrupoProcedimentoDescricao { get; set; }
        public string OdontoGrupoProcedimentoStatus { get; set; }
        public string? NomeConvenio { get; set; }
        public string OdontoProcedimentoCirurgico { get; set; }
        public string OdontoProcedimentoExterno { get; set; }
        /// <summary>
        /// A second Smk code alongside OgpSmkCod; nothing in the class keeps the two equal.
        /// </summary>
        public string SmkCod { get; set; }
        public string SmkExibR3 { get; set; }
        public string SmkQuadrante { get; set; }
        public int? SmkSextante { get; set; }
        public int? SmkHemiarco { get; set; }
        /// <summary>
        /// SmkFace is a plain int that reads 0 when unset, while the plural counts below are
        /// nullable.
        /// </summary>
        public int SmkFace { get; set; }
        public string SmkRaizMesial { get; set; }
        public string SmkRaizPalatina { get; set; }
        public string SmkRaizDistal { get; set; }
        public int? SmkArcadas { get; set; }
        public int? SmkDentes { get; set; }
        public int? SmkFaces { get; set; }
        public int? SmkRaizes { get; set; }
        /// <summary>
        /// Three-state: null when no value was supplied, which is distinct from false.
        /// </summary>
        public bool? SmkValido { get; set; }
        public int? ConvenioCod { get; set; }
    }
}
