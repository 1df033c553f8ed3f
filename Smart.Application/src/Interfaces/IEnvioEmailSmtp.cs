using Smart.Application.DTO.Email;

namespace Smart.Application.Interfaces
{
    /// <summary>
    /// Sends one email asynchronously, using SMTP settings that are passed with each call.
    /// </summary>
    public interface IEnvioEmailSmtp
    {
        Task EnviarAsync(DTOConfiguracaoSmtp configuracao, DTOMensagemEmail mensagem);
    }
}
