namespace Smart.Business.DTO.FilaDeEspera
{
    /// <summary>
    /// Local da fila de espera
    /// </summary>
    public class DTOLocalFilaDeEspera
    {
        /// <summary>
        /// Codigo do local
        /// </summary>
        public string LocCod { get; set; }

        /// <summary>
        ///Nome do local
        /// </summary>
        public string LocNome { get; set; }

        /// <summary>
        /// Texto que o local possui
        /// </summary>
        public string LocStr { get; set; }
    }
}
