namespace Smart.Autentication.Models
{
    /// <summary>
    /// Representação da tabela uaf no banco de dados
    /// </summary>
    public class UserAccessFunction
    {
        public string? uaf_fnc_cod { get; set; }
        public string? uaf_usr_login { get; set; }
        /// <summary>
        /// uaf_ind_acesso stays as raw text, and no access meaning is interpreted here.
        /// </summary>
        public string? uaf_ind_acesso { get; set; }
    }
}
