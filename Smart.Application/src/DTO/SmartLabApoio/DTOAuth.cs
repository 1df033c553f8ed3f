/*
 * AuthRequestDto is the request; DTOAuthResponse carries an optional Token, CodigoErro and
 * Mensagem.
 */
namespace Smart.Application.DTO.SmartLabApoio
{
    public sealed class AuthRequestDto
    {
        /// <summary>
        /// null! only silences nullable warnings; Usuario and Senha stay null until the caller sets
        /// them.
        /// </summary>
        public string Usuario { get; set; } = null!;
        public string Senha { get; set; } = null!;
    }

    public class DTOAuthResponse
    {
        public string? Token { get; set; }
        public string? CodigoErro { get; set; }
        public string? Mensagem { get; set; }
    }
}
