namespace Smart.Application.DTO.OdontogramaMod
{
    /// <summary>
    /// Each face defaults to an empty string, so reading a face never yields null. The names are
    /// used as they stand.
    /// </summary>
    public class DTOSituacaoDenteFaces
    {
        public string LEFTI { get; set; } = "";
        public string RIGTHI { get; set; } = "";
        public string TOPO { get; set; } = "";
        public string BAIXO { get; set; } = "";
        public string CENTRO { get; set; } = "";
        public string FUNDO { get; set; } = "";
    }
}
