namespace Smart.Autentication.Models
{
    /// <summary>
    /// Response do login
    /// </summary>
    /// <param name="username">Código do usuário</param>
    /// <param name="password">Senha do usuáio</param>
    /// <param name="unidade">Unidade acessada</param>
    /// <param name="ambiente">Ambiente acessado</param>
    public class LoginResponse
    {
        /// <summary>
        /// These are the same fields as UserLogin without grsesid. All are nullable, and this class
        /// fills none of them.
        /// </summary>
        public string? username { get; set; }
        public string? password { get; set; }
        public string? unidade { get; set; }
        public string? ambiente { get; set; }
    }
}
