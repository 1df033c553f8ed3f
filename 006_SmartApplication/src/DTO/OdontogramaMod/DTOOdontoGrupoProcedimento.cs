namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Procedure group entry.
    /// </summary>
    public class DTOOdontoGrupoProcedimento
    {
        public int OgpId { get; set; }
        public string OgpDescr { get; set; }
        public string OgpStatus { get; set; }
    }
}
