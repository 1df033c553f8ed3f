namespace Smart.Autentication.Models
{
    /// <summary>
    /// Contrato de entrada para validação da conta autenticada no IdP contra o dono do site.
    /// </summary>
    public class ValidarDominioAADRequest
    {
        /// <summary>
        /// Unlike the login requests, this carries no credentials, and every field may be null.
        /// </summary>
        public string? email { get; set; }
        public string? dominio { get; set; }
        public string? site { get; set; }
        public string? unidade { get; set; }
        public string? ambiente { get; set; }
    }
}
