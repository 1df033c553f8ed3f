namespace Smart.Autentication.Models
{
    /// <summary>
    /// Estrutura de validação do usuário
    /// </summary>
    /// <param name="username">código do usuário</param>
    /// <param name="password">senha do usuário</param>
    /// <param name="unidade">unidade acessada</param>
    /// <param name="ambiente">ambiente acessado</param>
    public class UserLogin
    {
        /// <summary>
        /// Holds the LoginResponse fields plus grsesid. Every field is nullable, so callers check
        /// before use.
        /// </summary>
        public string? username { get; set; }
        public string? password { get; set; }
        public string? unidade { get; set; }
        public string? ambiente { get; set; }
        public string? grsesid { get; set; }
    }
}
