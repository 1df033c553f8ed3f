namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Procedure entry whose OgpSmkTipo and OgpSmkCod pair points at a service item.
    /// </summary>
    public class DTOOdontoProcedimento
    {
        public int OgpId { get; set; }
        public string OgpDescr { get; set; }
        public string OgpSmkTipo { get; set; }
        public string OgpSmkCod { get; set; }
        public string SmkRot { get; set; }
        public string SmkNome { get; set; }
        public int? OdontoProcedimentoCod { get; set; }
        public string OdontoProcedimentoDescricao { get; set; }
        public string OdontoProcedimentoDenteSu { get; set; }
        public string OdontoProcedimentoDenteSi { get; set; }
        public string OdontoProcedimentoArcada { get; set; }
        public string OdontoProcedimentoHemiarco { get; set; }
        public string OdontoProcedimentoSextante { get; set; }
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
        public string SmkCod { get; set; }
        public string SmkExibR3 { get; set; }
        public string SmkQuadrante { get; set; }
        public string SmkSextante { get; set; }
        public string SmkHemiarco { get; set; }
        public int SmkFace { get; set; }
        public string SmkRaizMesial { get; set; }
        public string SmkRaizPalatina { get; set; }
        public string SmkRaizDistal { get; set; }
        public string SmkArcadas { get; set; }
        public string SmkDentes { get; set; }
        public string SmkFaces { get; set; }
        public string SmkRaizes { get; set; }
        public string SmkValido { get; set; }
    }
}
