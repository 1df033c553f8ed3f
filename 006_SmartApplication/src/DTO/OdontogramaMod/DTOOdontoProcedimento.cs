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
    }
}
