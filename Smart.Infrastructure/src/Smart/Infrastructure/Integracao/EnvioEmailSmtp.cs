/*
 * Sends one HTML email over SMTP with MailKit, turning a settings object and a message object into
 * a single connect, authenticate, send and disconnect exchange. `EnviarAsync` trims and validates
 * the settings, picks the sender, and checks that there are recipients. It then builds the MIME
 * message and sends it under a 60-second limit. Errors during sending become `SmartErrorException`
 * with messages that name the settings to review. Problems found before sending, such as a bad
 * address or invalid Base64, are raised directly.
 */
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using Smart.Application.DTO.Email;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;

namespace Smart.Infrastructure.Integracao;

public sealed class EnvioEmailSmtp : IEnvioEmailSmtp
{
    /// <summary>
    /// Port 25 is the only port that defaults to no TLS when the SSL flag is blank or unrecognised.
    /// </summary>
    private const int PortaSemSsl = 25;
    /// <summary>
    /// Only this port uses TLS from the start of the connection; any other port with SSL on
    /// upgrades the connection with STARTTLS.
    /// </summary>
    private const int PortaSslImplicito = 465;
    private const int TimeoutEnvioSegundos = 60;

    public async Task EnviarAsync(DTOConfiguracaoSmtp configuracao, DTOMensagemEmail mensagem)
    {
        var host = configuracao.Host?.Trim() ?? string.Empty;
        var porta = configuracao.Porta;
        var usuario = configuracao.Usuario?.Trim() ?? string.Empty;
        var senha = configuracao.Senha ?? string.Empty;
        // Example: a blank flag on port 587 gives true, and `ObterOpcaoSeguranca` then picks
        // STARTTLS.
        var ssl = ParseSslFlag(configuracao.Ssl, porta);

        // The raw `Senha` is checked here rather than the defaulted value, so a null password
        // counts as blank.
        ValidarConfiguracao(host, porta, usuario, configuracao.Senha);

        // When the message has no sender, the SMTP user is used as the sender. If both are blank,
        // sending stops with an error.
        var remetente = string.IsNullOrWhiteSpace(mensagem.Remetente) ? usuario : mensagem.Remetente.Trim();
        if (string.IsNullOrWhiteSpace(remetente))
            throw new SmartErrorException("Configuracao SMTP invalida: parametro SMART/SMTP_FROM nao informado.");
        if (mensagem.Destinatarios == null || !mensagem.Destinatarios.Any(t => !string.IsNullOrWhiteSpace(t)))
            throw new SmartWarningException("Nenhum destinatario valido informado para envio de email.");

        // The message is built outside the try block, so address parse errors and Base64 errors
        // reach the caller unwrapped.
        using var mimeMessage = MontarMensagem(remetente, mensagem);

        try
        {
            await EnviarMensagemAsync(mimeMessage, host, porta, usuario, senha, ssl);
        }
        catch (Exception ex) when (EhTimeout(ex))
        {
            throw new SmartErrorException($"Tempo esgotado ({TimeoutEnvioSegundos}s) ao enviar email SMTP ({host}:{porta}, SSL={(ssl ? "S" : "N")}): o servidor nao respondeu. Revise as configuracoes SMART/SMTP_HOST, SMART/SMTP_PORT e SMART/SMTP_SSL.");
        }
        catch (Exception ex) when (ex is SmtpCommandException or SmtpProtocolException or AuthenticationException or SslHandshakeException or System.Net.Sockets.SocketException or IOException)
        {
            throw new SmartErrorException($"Erro ao enviar email SMTP ({host}:{porta}, SSL={(ssl ? "S" : "N")}, User={FormatUser(usuario)}): {ex.Message}. Revise as configuracoes SMART/SMTP_HOST, SMART/SMTP_PORT, SMART/SMTP_SSL, SMART/SMTP_USER, SMART/SMTP_PWD e SMART/SMTP_FROM.");
        }
        catch (Exception ex)
        {
            throw new SmartErrorException($"Erro ao enviar email SMTP ({host}:{porta}): {ex.Message}");
        }
    }

    private static void ValidarConfiguracao(string host, int porta, string usuario, string senha)
    {
        if (string.IsNullOrWhiteSpace(host))
            throw new SmartErrorException("Configuracao SMTP invalida: parametro SMART/SMTP_HOST nao informado.");
        if (porta <= 0)
            throw new SmartErrorException("Configuracao SMTP invalida: parametro SMART/SMTP_PORT nao informado ou invalido.");
        // User and password must be set together or left out together. For example, user "a" with
        // a null password is rejected.
        if (string.IsNullOrWhiteSpace(usuario) != string.IsNullOrWhiteSpace(senha))
            throw new SmartErrorException("Configuracao SMTP invalida: informe SMART/SMTP_USER e SMART/SMTP_PWD juntos.");
    }

    private static MimeMessage MontarMensagem(string remetente, DTOMensagemEmail mensagem)
    {
        var mimeMessage = new MimeMessage();
        mimeMessage.From.Add(MailboxAddress.Parse(remetente));
        mimeMessage.Subject = mensagem.Assunto ?? string.Empty;

        // Each entry may hold several comma-separated addresses, which are parsed as a list. Blank
        // entries are skipped, and the earlier check guarantees at least one non-blank entry.
        foreach (var destinatario in mensagem.Destinatarios.Where(t => !string.IsNullOrWhiteSpace(t)))
            mimeMessage.To.AddRange(InternetAddressList.Parse(destinatario.Trim()));
        if (mensagem.CopiaOculta != null)
            foreach (var copia in mensagem.CopiaOculta.Where(t => !string.IsNullOrWhiteSpace(t)))
                mimeMessage.Bcc.AddRange(InternetAddressList.Parse(copia.Trim()));

        var htmlBody = mensagem.CorpoHtml ?? string.Empty;
        var builder = new BodyBuilder { HtmlBody = htmlBody };
        // Each entry is a file path whose contents are read into an attachment.
        if (mensagem.Anexos != null)
            foreach (var arquivo in mensagem.Anexos.Where(a => !string.IsNullOrWhiteSpace(a)))
                builder.Attachments.Add(arquivo);
        if (!string.IsNullOrEmpty(mensagem.AnexoBase64))
            builder.Attachments.Add(mensagem.NomeAnexoBase64, Convert.FromBase64String(mensagem.AnexoBase64));

        mimeMessage.Body = builder.ToMessageBody();

        // Rewrites the HTML body part with explicit UTF-8 encoding.
        mimeMessage.BodyParts
            .OfType<MimeKit.TextPart>()
            .First(p => p.IsHtml && !p.IsAttachment)
            .SetText(System.Text.Encoding.UTF8, htmlBody);

        return mimeMessage;
    }

    private static async Task EnviarMensagemAsync(MimeMessage mimeMessage, string host, int porta, string usuario, string senha, bool ssl)
    {
        // One token covers connect, authenticate, send and disconnect, so the 60 seconds bound the
        // whole exchange. `client.Timeout` separately bounds each network operation.
        using var cancelamento = new CancellationTokenSource(TimeSpan.FromSeconds(TimeoutEnvioSegundos));
        using var client = new SmtpClient();
        client.Timeout = (int)TimeSpan.FromSeconds(TimeoutEnvioSegundos).TotalMilliseconds;

        await client.ConnectAsync(host, porta, ObterOpcaoSeguranca(porta, ssl), cancelamento.Token);

        // Authentication is skipped when no user is set or the server does not advertise AUTH. The
        // message is then sent unauthenticated.
        if (!string.IsNullOrWhiteSpace(usuario) && client.Capabilities.HasFlag(SmtpCapabilities.Authentication))
        {
            // Removing the OAuth mechanisms makes the user and password be tried with a
            // password-based mechanism.
            client.AuthenticationMechanisms.Remove("XOAUTH2");
            client.AuthenticationMechanisms.Remove("OAUTHBEARER");
            await client.AuthenticateAsync(usuario, senha, cancelamento.Token);
        }

        await client.SendAsync(mimeMessage, cancelamento.Token);
        await client.DisconnectAsync(true, cancelamento.Token);
    }

    private static SecureSocketOptions ObterOpcaoSeguranca(int porta, bool ssl)
    {
        if (!ssl) return SecureSocketOptions.None;
        return porta == PortaSslImplicito ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTls;
    }

    /// <summary>
    /// Covers expiry of the cancellation token and the client's own timeout, including when the
    /// timeout is wrapped as an inner exception.
    /// </summary>
    private static bool EhTimeout(Exception ex) => ex is OperationCanceledException or TimeoutException || ex.InnerException is TimeoutException;

    private static bool ParseSslFlag(string smtpSsl, int porta)
    {
        if (string.IsNullOrWhiteSpace(smtpSsl))
            return porta != PortaSemSsl;

        // Any value other than these falls back to the port rule. For example, "X" on port 465
        // gives true.
        return smtpSsl.Trim().ToUpperInvariant() switch
        {
            "S" or "1" or "TRUE" or "Y" or "YES" => true,
            "N" or "0" or "FALSE" or "NO" => false,
            _ => porta != PortaSemSsl
        };
    }

    /// <summary>
    /// Lets error messages show a blank user visibly.
    /// </summary>
    private static string FormatUser(string usuario) => string.IsNullOrWhiteSpace(usuario) ? "<vazio>" : usuario;
}
