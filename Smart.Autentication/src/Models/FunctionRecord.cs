namespace Smart.Autentication.Models
{
    /// <summary>
    /// Representação da tabela fnc no banco de dados
    /// </summary>
    public class FunctionRecord
    {
        public string? fnc_cod { get; set; }
        /// <summary>
        /// fnc_bloq is kept as raw text, and no blocking rule is applied here.
        /// </summary>
        public string? fnc_bloq { get; set; }
    }
}
