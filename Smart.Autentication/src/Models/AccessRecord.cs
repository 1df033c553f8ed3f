namespace Smart.Autentication.Models
{
    /// <summary>
    /// Representação da tabela acs no banco de dados
    /// </summary>
    public class AccessRecord
    {
        /// <summary>
        /// Each property mirrors an acs column and reads as null when the column is empty.
        /// </summary>
        public string? acs_fnc_cod { get; set; }
        public string? acs_grp_cod { get; set; }
        public string? acs_nivel { get; set; }
    }
}
