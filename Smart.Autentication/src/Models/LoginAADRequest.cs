using Smart.Autentication.Middleware;

namespace Smart.Autentication.Models
{
    /// <summary>
    /// Record de Request para o Login
    /// </summary>
    /// <param name="username">Código do usuário</param>
    /// <param name="password">Senha do usuáio</param>
    /// <param name="site">Site acessado</param>
    /// <param name="unidade">Unidade acessada</param>
    /// <param name="ambiente">Ambiente acessado</param>
    /// <param name="url">url acessada pelo usuário</param>
    public class LoginAADRequest
    {       
        /// <summary>
        /// Every field is nullable and nothing is validated here, so the consumer must check what
        /// is present.
        /// </summary>
        public string? username { get; set; }
        public string? password { get; set; }
        public string? site { get; set; }
        public string? unidade { get; set; }
        public string? ambiente { get; set; }
        public string? url { get; set; }
        public string? newpassword { get; set; }
        /// <summary>
        /// Unlike LoginRequest, this carries token and dominio and has no urlLogin or strcod.
        /// </summary>
        public string? token { get; set; }
        public string? dominio { get; set; }
        public string? grsesid { get; set; }
    }
}
