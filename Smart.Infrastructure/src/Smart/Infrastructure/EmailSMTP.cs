/*
 * Sends HTML email through one SMTP server configured at construction. The constructor checks
 * host, port and the user/password pair, works out the SSL flag, and builds a single SmtpClient
 * that every EnviarEmail call reuses. EnviarEmail falls back to the configured user as sender,
 * skips blank addresses and attachment paths, adds an optional base64 attachment, and rewraps any
 * send failure in a SmartErrorException.
 */
using System;
using System.Linq;

namespace Smart.Infrastructure;

public class EmailSMTP
{
    private readonly System.Net.Mail.SmtpClient smtpClient;
    private readonly string smtpHost;
    private readonly int smtpPort;
    private readonly string smtpUser;
    private readonly bool enableSsl;

    public EmailSMTP(string smtpHost, int smtpPort, string smtpUser, string smtpPass, string smtpSsl = null)
    {
        this.smtpHost = smtpHost?.Trim() ?? string.Empty;
        this.smtpPort = smtpPort;
        this.smtpUser = smtpUser?.Trim() ?? string.Empty;
        // The SSL flag is worked out before the checks below, using the port as it was passed, so
        // a blank flag with port 25 gives no SSL.
        this.enableSsl = ParseSslFlag(smtpSsl, smtpPort);

        if (string.IsNullOrWhiteSpace(this.smtpHost))
        {
            throw new Smart.Application.Extensao.SmartErrorException(
                "Configuracao SMTP invalida: parametro SMART/SMTP_HOST nao informado.");
        }

        if (this.smtpPort <= 0)
        {
            throw new Smart.Application.Extensao.SmartErrorException(
                "Configuracao SMTP invalida: parametro SMART/SMTP_PORT nao informado ou invalido.");
        }

        // User and password must both be set or both be blank. A user of "a" with an empty
        // password throws here. A blank pair means no credentials are attached below.
        if (string.IsNullOrWhiteSpace(this.smtpUser) != string.IsNullOrWhiteSpace(smtpPass))
        {
            throw new Smart.Application.Extensao.SmartErrorException(
                "Configuracao SMTP invalida: informe SMART/SMTP_USER e SMART/SMTP_PWD juntos.");
        }

        smtpClient = new System.Net.Mail.SmtpClient
        {
            UseDefaultCredentials = false,
            Host = this.smtpHost,
            Port = this.smtpPort,
            DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network,
            EnableSsl = this.enableSsl
        };

        if (!string.IsNullOrWhiteSpace(this.smtpUser))
        {
            smtpClient.Credentials = new System.Net.NetworkCredential(this.smtpUser, smtpPass);
        }
    }

    public async System.Threading.Tasks.Task EnviarEmail(
        string from,
        string[] to,
        string[] bcc,
        string body,
        string assunto,
        string[] anexos,
        string base64 = null,
        string nomeAnexoBase64 = "anexo.pdf")
    {
        // A blank sender falls back to the configured user, so with no user configured the sender
        // must be passed on every call.
        from = string.IsNullOrWhiteSpace(from) ? this.smtpUser : from.Trim();

        if (string.IsNullOrWhiteSpace(from))
        {
            throw new Smart.Application.Extensao.SmartErrorException(
                "Configuracao SMTP invalida: parametro SMART/SMTP_FROM nao informado.");
        }

        // At least one non-blank recipient is required. An array holding only blanks raises a
        // warning, not an error, and nothing is sent.
        if (to == null || !to.Any(t => !string.IsNullOrWhiteSpace(t)))
        {
            throw new Smart.Application.Extensao.SmartWarningException(
                "Nenhum destinatario valido informado para envio de email.");
        }

        using var objEmail = new System.Net.Mail.MailMessage
        {
            From = new System.Net.Mail.MailAddress(from),
            Subject = assunto,
            Body = body,
            IsBodyHtml = true,
            Priority = System.Net.Mail.MailPriority.Normal,
            SubjectEncoding = System.Text.Encoding.UTF8,
            BodyEncoding = System.Text.Encoding.UTF8
        };

        foreach (var email in to.Where(t => !string.IsNullOrWhiteSpace(t)))
            objEmail.To.Add(email);

        if (bcc != null)
        {
            foreach (var copia in bcc.Where(b => !string.IsNullOrWhiteSpace(b)))
                objEmail.Bcc.Add(copia);
        }

        if (anexos != null)
        {
            foreach (var anexo in anexos.Where(a => !string.IsNullOrWhiteSpace(a)))
                objEmail.Attachments.Add(new System.Net.Mail.Attachment(anexo));
        }

        if (!string.IsNullOrEmpty(base64))
        {
            // This runs before the try block, so invalid base64 throws FormatException unwrapped
            // instead of SmartErrorException.
            var bytes = Convert.FromBase64String(base64);
            // Disposing the message at the end of the method also disposes its attachments and
            // their streams.
            var stream = new System.IO.MemoryStream(bytes);
            objEmail.Attachments.Add(new System.Net.Mail.Attachment(stream, nomeAnexoBase64));
        }

        smtpClient.UseDefaultCredentials = false;
        // SmtpException is caught first so that configuration problems get the detailed message
        // with SSL and user. Any other failure gets the shorter host:port message.
        try
        {
            await smtpClient.SendMailAsync(objEmail);
        }
        catch (System.Net.Mail.SmtpException ex)
        {
            throw new Smart.Application.Extensao.SmartErrorException(
                $"Erro ao enviar email SMTP ({smtpHost}:{smtpPort}, SSL={(enableSsl ? "S" : "N")}, User={FormatUser(smtpUser)}): {ex.Message}. Revise as configuracoes SMART/SMTP_HOST, SMART/SMTP_PORT, SMART/SMTP_SSL, SMART/SMTP_USER, SMART/SMTP_PWD e SMART/SMTP_FROM.");
        }
        catch (Exception ex)
        {
            throw new Smart.Application.Extensao.SmartErrorException(
                $"Erro ao enviar email SMTP ({smtpHost}:{smtpPort}): {ex.Message}");
        }
    }

    private static bool ParseSslFlag(string smtpSsl, int smtpPort)
    {
        // With no flag given, only port 25 is treated as plain. For example, port 587 enables SSL.
        if (string.IsNullOrWhiteSpace(smtpSsl))
            return smtpPort != 25;

        // Values that are not recognised, such as "maybe", fall back to the same port-25 rule
        // instead of failing.
        return smtpSsl.Trim().ToUpperInvariant() switch
        {
            "S" or "1" or "TRUE" or "Y" or "YES" => true,
            "N" or "0" or "FALSE" or "NO" => false,
            _ => smtpPort != 25
        };
    }

    /// <summary>
    /// Keeps the error text readable when no user is configured, since a blank value would
    /// otherwise show nothing after "User=".
    /// </summary>
    private static string FormatUser(string user)
    {
        return string.IsNullOrWhiteSpace(user) ? "<vazio>" : user;
    }
}
