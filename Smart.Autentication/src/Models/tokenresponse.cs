namespace Smart.Autentication.Models
{
    /// <summary>
    /// Response do token gerado.
    /// </summary>
    /// <param name="token">token gerado</param>
    public class TokenResponse
    {
        /// <summary>
        /// Defaults to an empty string rather than null when no token is assigned.
        /// </summary>
        public string Token { get; set; } = string.Empty;
    }
}
