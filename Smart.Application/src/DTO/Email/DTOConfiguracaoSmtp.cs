/*
 * SMTP settings: host, port and credentials defaulting to empty strings, with Ssl kept as a string
 * rather than a bool.
 */
namespace Smart.Application.DTO.Email
{
    public class DTOConfiguracaoSmtp
    {
        public string Host { get; set; } = "";
        public int Porta { get; set; }
        public string Ssl { get; set; }
        public string Usuario { get; set; } = "";
        public string Senha { get; set; } = "";
    }
}
