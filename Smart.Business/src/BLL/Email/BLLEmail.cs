/*
 * Emails a PDF to a patient and records each send. EnviarEmail works out the recipients, falling
 * back to the address stored on the patient. It takes the PDF as base64 from one of three places:
 * a stored attachment through BLLArquivos, the PDF already carried on the print request, or a
 * fresh render through BLLImpressao. It then builds an HTML body from ini templates, picks a
 * subject from the record type, sends through EmailSMTP, and inserts an EnvEmail row. Each helper
 * opens and disposes its own context from the factory, so no tracked entities are shared between
 * steps.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.BLL;
using Smart.Business.BLL.Arquivos;
using Smart.Business.DTO.Arquivos;
using Smart.Business.DTO.Paciente;
using Smart.Business.DTO.Impressao;
using Smart.Business.DTO.Unidade;
using Smart.Business.Extensao;
using Smart.Business.Interface.Request;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Threading.Tasks;
using static System.StringComparison;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.BLL.Ini;
using Microsoft.Extensions.DependencyInjection;

namespace Smart.Business.BLL.Email
{
    /// <summary>
    /// Business logic for patient emails; _ini, _contadorTabela, _fusoHorario and _serviceProvider
    /// are not declared here and come from the BLL base class.
    /// </summary>
    public class BLLEmail : BLL
    {
        /// <summary>
        /// A factory is kept instead of a context, because every method below creates a short-lived
        /// SmartDbRclContext inside a using block.
        /// </summary>
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;

        public BLLEmail(IDbContextFactory<SmartDbRclContext> rclContextFactory,
            RTF rtf, IServiceProvider serviceProvider,
            DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory,
            InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache,
            SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext)
            : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbRclContext = rclContextFactory;
        }

        /// <summary>
        /// Returns true only after the message is sent and the EnvEmail row is saved; any failure
        /// surfaces as an exception rather than a false result.
        /// </summary>
        public async Task<Boolean> EnviarEmail(DTOImpressao impressao, int paciente, string[] emails, int? imgCod)
        {
            using (SmartDbRclContext contexto = _smartDbRclContext.CreateDbContext())
            {
                //Valida e carregar e-mails
                if ((emails == null || emails.Length == 0 || emails.All(e => string.IsNullOrWhiteSpace(e))))
                {
                    // Falls back to the patient's own address when the caller supplied none; if no
                    // patient matches PacReg, emails stays empty and the next check throws.
                    var pac = contexto.Pacs.Where(x => x.PacReg == paciente).FirstOrDefault();
                    if (pac != null)
                    {
                        // The stored address may itself be blank, so the check below runs again on
                        // this one-element array.
                        emails = new[] { pac.PacEmail };
                    }
                }

                //Valida se existe e-mail
                if ((emails == null || emails.Length == 0 || emails.All(e => string.IsNullOrWhiteSpace(e))))
                {
                    // Thrown before any PDF work, so nothing is sent and nothing is recorded.
                    throw new SmartWarningException("Nenhum e-mail válido encontrado para envio.");
                }

                //Gerar Pdf em base64
                string base64 = "";
                // Kept outside the branch because the attachment subject later reads ImgTipoDoc
                // from it; it stays an empty DTO for non-attachment sends.
                DTOArquivos arquivoRetorno = new DTOArquivos();
                // A positive imgCod means a stored patient file is being forwarded instead of a
                // printed document.
                if (imgCod != null && imgCod > 0)
                {
                    arquivoRetorno = await _serviceProvider.GetRequiredService<BLLArquivos>().GetBase64(imgCod);
                    base64 = arquivoRetorno.ImgBase64;
                }
                else
                {
                    // A PDF already present on the request is reused; only when PdfBase64 is null
                    // is the document rendered again through BuscaPdf.
                    base64 = impressao.PdfBase64 ?? await BuscaPdf(impressao);
                }


                //Preencher email

                //Ajusta Body
                string body = BuscaTextoBody(impressao, paciente, imgCod);
                // SMTP settings come from the SMART section of the ini; SMTP_PORT goes through
                // int.Parse, so an empty or non-numeric value throws FormatException before
                // anything is sent.
                EmailSMTP email = new EmailSMTP(_ini.GetIni("SMART", "SMTP_HOST", ""),
                int.Parse(_ini.GetIni("SMART", "SMTP_PORT", "")),
                _ini.GetIni("SMART", "SMTP_USER", ""),
                _ini.GetIni("SMART", "SMTP_PWD", ""));                


                //Ajusta Titulo
                string tituloEmail = "Resultado de Exame";

                //Ajuste Titulo Resultado de Exame
                if (impressao?.TipoRegistro?.ToUpper() == "RCL")
                {
                    // For RCL records the subject becomes the trimmed Smk name matching RclCod and
                    // RclTpcod; if none matches, the default exam-result title stays.
                    var smk = contexto.Smks.Where(x => x.SmkCod == impressao.RclCod && x.SmkTipo == impressao.RclTpcod).FirstOrDefault();
                    if (smk != null)
                    {
                        tituloEmail = smk.SmkNome.Trim();
                    }
                }
                //Ajuste Titulo Pedido de Exame
                if (impressao?.TipoRegistro?.ToUpper() == "PEX")
                {
                    // Type checks upper-case TipoRegistro, so "pex" and "PEX" both match; a null
                    // request or type keeps the default title.
                    tituloEmail = "Pedido de Exame";
                }

                //Ajuste Titulo Receita
                if (impressao?.TipoRegistro?.ToUpper() == "REC")
                {
                    tituloEmail = "Receita";
                }
                //Ajuste Titulo Proposta
                if (impressao?.TipoRegistro?.ToUpper() == "ORP")
                {
                    tituloEmail = "Proposta Orçamentária";
                }

                //PDF enviado e' de um anexo de paciente
                if (imgCod != null && imgCod > 0)
                {
                    // Checked last so that for attachments it overrides any type-based subject; if
                    // the document type is empty or unknown, the subject ends in "Anexo - " with
                    // nothing after it.
                    string nomeTDP = "";
                    if (!string.IsNullOrEmpty(arquivoRetorno.ImgTipoDoc))
                    {
                        var tdp = contexto.Tdp.Where(x => x.TdpCod == arquivoRetorno.ImgTipoDoc).FirstOrDefault();
                        if (tdp != null)
                        {
                            nomeTDP = tdp.TdpDescr?.Trim();
                        }
                    }

                    tituloEmail = "Anexo - " + nomeTDP;
                }

                // The single PDF is attached under the fixed name anexo.pdf and sent from the
                // SMTP_FROM address.
                await email.EnviarEmail(_ini.GetIni("SMART", "SMTP_FROM", ""),
                    emails,
                    null,
                    body,
                    tituloEmail,
                    null,
                    base64,
                    "anexo.pdf");

                // The log row is written only after the send completes, so a send that throws
                // leaves no EnvEmail record.
                EnvEmail env = new EnvEmail();
                // The id comes from the table counter keyed "EVE".
                env.EnvEmailId = _contadorTabela.ObterContador("EVE", 0);
                env.EnvEmailRclPac = paciente;
                // The result key fields are filled only for RCL records; other types log just the
                // patient.
                if (impressao?.TipoRegistro?.ToUpper() == "RCL")
                {
                    env.EnvEmailRclTpcod = impressao.RclTpcod;
                    env.EnvEmailRclCod = impressao.RclCod;
                    env.EnvEmailRclDthr = impressao.RclDthr;
                }
                env.EnvEmailDthr = _fusoHorario.ObterHoraUnidade();
                env.EnvEmailStatus = "EN";
                // All recipients are stored in one comma-joined string, for example "a@x,b@y"; the
                // full base64 PDF is stored alongside the body.
                env.EnvEmailTo = emails != null ? string.Join(",", emails) : string.Empty;
                env.EnvEmailSubject = tituloEmail;
                env.EnvEmailBody = body;
                env.EnvEmailLaudo = base64;
                contexto.EnvEmails.Add(env);
                contexto.SaveChanges();

                return true;
            }
        }

        /// <summary>
        /// Builds the HTML body in one of two ways: document sends use ini templates plus a
        /// requester line and an optional footer, while attachment sends use a fixed greeting. Both
        /// then have their placeholders replaced.
        /// </summary>
        private string BuscaTextoBody(DTOImpressao impressao, int pac, int? imgCod)
        {
            using (SmartDbRclContext contexto = _smartDbRclContext.CreateDbContext())
            {

                string bodyEmail = "";
                string bodyPsv = "";

                var pacCsp = contexto.Pacs.Where(x => x.PacReg == pac).FirstOrDefault();

                string textoCorpo = string.Empty;

                // A null imgCod is treated as 0, so it takes the document branch.
                if ((imgCod ?? 0) <= 0)
                {

                    if (impressao?.TipoRegistro?.ToUpper() == "REC")
                    {
                        bodyPsv = BuscaPsvBody(impressao);
                        textoCorpo = "Sua receita já está pronta!";
                    }
                    else if (impressao?.TipoRegistro?.ToUpper() == "PEX")
                    {
                        bodyPsv = BuscaPsvBody(impressao);
                        textoCorpo = "Seu pedido de exames já está pronto!";
                    }
                    else if (impressao?.TipoRegistro?.ToUpper() == "ORP")
                    {
                        bodyPsv = BuscaPsvBody(impressao);
                        textoCorpo = "Sua proposta orçamentária nº" + impressao.orpNum + " está pronta!";
                    }
                    else
                    {
                        bodyPsv = BuscaPsvBody(impressao);
                        textoCorpo = "Seu documento já está pronto!";
                    }

                    // Template lookup runs from most to least specific: MAIL_C_ plus StrCod (for
                    // example MAIL_C_5), then MAIL_C_TXT, then the built-in greeting with the
                    // patient's treatment and name.
                    string mailEmail = _ini.GetIni("LAB", "MAIL_C_" + impressao.StrCod, "");
                    if (mailEmail == "")
                    {
                        mailEmail = _ini.GetIni("LAB", "MAIL_C_TXT", "");
                        if (mailEmail == "")
                        {
                            bodyEmail = "<h1>Olá " + pacCsp.PacTrat + pacCsp.PacNome + ", </h1><p>" + textoCorpo + " (Em Anexo)</p>";
                        }
                        else
                        {
                            bodyEmail = mailEmail;
                        }
                    }
                    else
                    {
                        bodyEmail = mailEmail;
                    }

                    // The requester paragraph is appended even when BuscaPsvBody returned an empty
                    // string.
                    bodyEmail = bodyEmail + "<p>" + bodyPsv + "<ul></ul></p>";

                    // The footer uses the same fallback (MAIL_P_ plus StrCod, then MAIL_P_TXT) but
                    // is added only when non-empty.
                    string mailPie = _ini.GetIni("LAB", "MAIL_P_" + impressao.StrCod, "");
                    if (mailPie == "")
                    {
                        mailPie = _ini.GetIni("LAB", "MAIL_P_TXT", "");
                    }
                    if (mailPie.Length > 0)
                    {
                        bodyEmail = bodyEmail + "<p>" + mailPie + "</p>";
                    }
                }
                else
                {
                    textoCorpo = $"Conforme solicitado, encaminhamos em anexo o arquivo relacionado ao seu atendimento";
                    bodyEmail = "<h1>Olá " + pacCsp.PacTrat + pacCsp.PacNome + ", </h1><p>" + textoCorpo + " (Em Anexo)</p>";
                }

                // Replaces every @PAC, in any letter case, with treatment plus name; for example
                // "Olá @pac" with treatment "Sr. " and name "Ana" becomes "Olá Sr. Ana". The
                // search restarts from the start of the string each pass.
                while (bodyEmail.IndexOf("@PAC", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    int pos = bodyEmail.IndexOf("@PAC", StringComparison.OrdinalIgnoreCase);
                    bodyEmail = bodyEmail.Substring(0, pos) + pacCsp.PacTrat + pacCsp.PacNome + bodyEmail.Substring(pos + 4);
                }

                while (bodyEmail.IndexOf("@REG", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    int pos = bodyEmail.IndexOf("@REG", StringComparison.OrdinalIgnoreCase);
                    // @REG is replaced the same way with the patient's registration number.
                    bodyEmail = bodyEmail.Substring(0, pos) + pacCsp.PacReg + bodyEmail.Substring(pos + 4);
                }

                return bodyEmail;
            }
        }

        /// <summary>
        /// Finds the requesting professional's code on the record the print came from (Apm for REC,
        /// Pex for PEX, otherwise Rcl) and formats it through TrataPsvTexto; returns empty when no
        /// record matches.
        /// </summary>
        private string BuscaPsvBody(DTOImpressao impressao)
        {
            using (SmartDbRclContext contexto = _smartDbRclContext.CreateDbContext())
            {
                string psvTexto = "";
                if (impressao.TipoRegistro == "REC")
                {
                    var apm = contexto.Apms.Where(x => x.ApmPac == impressao.ApmPac && x.ApmHsp == impressao.ApmHsp && x.ApmNum == impressao.ApmNum).FirstOrDefault();
                    if (apm != null)
                    {
                        psvTexto = TrataPsvTexto(apm.ApmMed);
                    }
                }
                else if (impressao.TipoRegistro == "PEX")
                {
                    var pex = contexto.Pexs.Where(x => x.PexPac == impressao.PexPac && x.PexDthr == impressao.PexDthr).FirstOrDefault();
                    if (pex != null)
                    {
                        psvTexto = TrataPsvTexto(pex.PexMed);
                    }

                }
                else
                {
                    var rcl = contexto.Rcls.Where(x => x.RclPac == impressao.RclPac && x.RclTpcod == impressao.RclTpcod && x.RclCod == impressao.RclCod && x.RclDthr == impressao.RclDthr).FirstOrDefault();
                    if (rcl != null)
                    {
                        if (rcl.RclOsmSerie > 0)
                        {
                            var osm = contexto.Osms.Where(x => x.OsmSerie == rcl.RclOsmSerie && x.OsmNum == rcl.RclOsm).FirstOrDefault();
                            if (osm != null)
                            {
                                psvTexto = TrataPsvTexto(osm.OsmMreq);
                            }
                        }
                        psvTexto = TrataPsvTexto(rcl.RclMed);
                    }
                }

                return psvTexto;
            }
        }

        /// <summary>
        /// Returns an empty string when the code is null, zero or negative (a lifted comparison
        /// with null is false) or when no Psv row matches.
        /// </summary>
        private string TrataPsvTexto(int? medReq)
        {
            using (SmartDbRclContext contexto = _smartDbRclContext.CreateDbContext())
            {
                if ((medReq) > 0)
                {
                    var psv = contexto.Psvs.Where(x => x.PsvCod == medReq).FirstOrDefault();
                    if (psv != null)
                    {
                        // Produces "Solicitante: " followed by treatment, name and the council
                        // registration in parentheses, such as a CRM number plus the state.
                        return "Solicitante: " + psv.PsvTrat + psv.PsvNome + "(" + psv.PsvConselho + ": " + psv.PsvCrm + psv.PsvUf + ")";
                    }
                }

                return string.Empty;
            }
        }

        private async Task<string?> BuscaPdf(DTOImpressao impressao)
        {
            // BLLImpressao is resolved from the service provider on each call, and only the base64
            // field of its result is used.
            return (await _serviceProvider.GetRequiredService<BLLImpressao>().Impressao(impressao)).base64;
        }
    }
}
