/*
 * Email message of a sender, recipients starting as an empty array, an optional blind-copy list,
 * subject, HTML body, attachment paths and one Base64 attachment.
 */
using System;

namespace Smart.Application.DTO.Email
{
    public class DTOMensagemEmail
    {
        public string Remetente { get; set; } = "";
        public string[] Destinatarios { get; set; } = Array.Empty<string>();
        public string[] CopiaOculta { get; set; }
        public string Assunto { get; set; } = "";
        public string CorpoHtml { get; set; } = "";
        public string[] Anexos { get; set; }
        public string AnexoBase64 { get; set; }
        /// <summary>
        /// Name for the Base64 attachment, anexo.pdf unless the caller sets another.
        /// </summary>
        public string NomeAnexoBase64 { get; set; } = "anexo.pdf";
    }
}
