namespace Smart.Business.UTIL;
using System.Net.Mail;
using System.Net;
using System.Text;
using System;
using System.Linq;
using System.Net.Security;
using System.IO;
using Smart.Business.Extensao;    

using System.Security.Cryptography.X509Certificates;


/// <summary>
/// Classe para envio de e-mails usando SMTP.
/// </summary>
/// <remarks>
/// Esta classe encapsula a lógica de envio de e-mails utilizando o cliente SMTP da biblioteca System.Net.Mail.
/// </remarks>
/// <param name="smtpHost">Endereço do servidor SMTP.</param>
/// <param name="smtpPort">Porta do servidor SMTP.</param>
/// <param name="smtpUser">Usuário do servidor SMTP.</param>
/// <param name="smtpPass">Senha do servidor SMTP.</param>
public class EmailSMTP
{

    private SmtpClient smtpClient;
    private MailMessage objEmail;
    public EmailSMTP(string smtpHost, int smtpPort, string smtpUser, string smtpPass)
    {
        //Configuração do SMTP
        this.smtpClient = new SmtpClient();
        // Must be set before Credentials, because assigning UseDefaultCredentials overwrites the
        // Credentials property.
        this.smtpClient.UseDefaultCredentials = false;
        this.smtpClient.Host = smtpHost;
        this.smtpClient.Port = smtpPort;
        this.smtpClient.Credentials = new NetworkCredential(smtpUser, smtpPass);
        this.smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
        // The server must support SSL/TLS, or every send fails.
        this.smtpClient.EnableSsl = true;
    }

    /// <summary>
    /// Envia um e-mail para os destinatários especificados de forma assíncrona.
    /// </summary>
    /// <param name="from">Endereço de e-mail do remetente.</param>
    /// <param name="to">Lista de endereços de e-mail dos destinatários principais.</param>
    /// <param name="bcc">Lista de endereços de e-mail dos destinatários com cópia oculta (BCC).</param>
    /// <param name="body">Corpo da mensagem do e-mail.</param>
    /// <param name="assunto">Assunto da mensagem do e-mail.</param>
    /// <param name="anexos">Array de caminhos dos arquivos a serem anexados ao e-mail.</param>
    /// <param name="base64">Conteúdo do anexo em formato base64 (opcional).</param>
    /// <param name="nomeAnexoBase64">Nome do arquivo para o anexo base64 (padrão: "anexo.pdf").</param>
    /// <returns>Task que representa a operação assíncrona.</returns>
    public async Task EnviarEmail(string from, string[] to, string[] bcc, string body, string assunto, string[] anexos, string base64 = null, string nomeAnexoBase64 = "anexo.pdf")
    {
        // Disposing the message also disposes its attachments, which closes the opened files and
        // the base64 stream.
        using var objEmail = new MailMessage
        {
            From = new MailAddress(from),
            Subject = assunto,
            Body = body,
            IsBodyHtml = true,
            Priority = MailPriority.Normal,
            SubjectEncoding = Encoding.UTF8,
            BodyEncoding = Encoding.UTF8
        };

        //adiciona os destinatários
        foreach (var para in to.Where(t => !string.IsNullOrWhiteSpace(t)))
            objEmail.To.Add(para);

        // to is required, and a null array throws. bcc and anexos may be null. Blank entries in
        // all three are skipped.
        if (bcc != null)
            foreach (var paraBCC in bcc.Where(b => !string.IsNullOrWhiteSpace(b)))
                objEmail.Bcc.Add(paraBCC);

        //adiciona  os anexos
        if (anexos != null)
            foreach (var anexo in anexos.Where(a => !string.IsNullOrWhiteSpace(a)))
                objEmail.Attachments.Add(new Attachment(anexo));

        //converter o pdf
        if (!string.IsNullOrEmpty(base64))
        {
            // Invalid base64 throws FormatException here, and a missing attachment file throws
            // above. Both happen before the try, so they are not wrapped.
            byte[] bytes = Convert.FromBase64String(base64);
            var stream = new MemoryStream(bytes);
            objEmail.Attachments.Add(new Attachment(stream, nomeAnexoBase64));
        }

        // One SmtpClient serves the whole instance, so concurrent sends on the same EmailSMTP
        // throw InvalidOperationException.
        try
        {
            await smtpClient.SendMailAsync(objEmail);
        }
        catch (SmtpException ex)
        {
            // The original exception is passed on only as message and stack-trace text, not as an
            // inner exception.
            throw new SmartErrorException("Erro ao enviar email smtp: " + ex.Message + " " + ex.StackTrace);
        }
        catch (Exception ex)
        {
            throw new SmartErrorException("Erro ao enviar email smtp: " + ex.Message + " " + ex.StackTrace);
        }
    }
}
