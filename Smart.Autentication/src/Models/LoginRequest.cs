namespace Smart.Autentication.Models
{
    /// <summary>
    /// Request para o Login das API's constantes da Autentication
    /// </summary>
    /// <param name="username">Código do usuário</param>
    /// <param name="password">Senha do usuáio</param>
    /// <param name="ambiente">Ambiente acessado</param>
    public class LoginRequest
    {
        /// <summary>
        /// Unlike LoginAADRequest, this carries urlLogin and strcod instead of token and dominio,
        /// and any field may be null.
        /// </summary>
        public string? username { get; set; }
        public string? password { get; set; }
        public string? site { get; set; }
        public string? unidade { get; set; }
        public string? ambiente { get; set; }
        public string? url { get; set; }
        public string? newpassword { get; set; }
        public string? urlLogin { get; set; }
        public string? grsesid { get; set; }
        public string? strcod { get; set; }
    }
}
