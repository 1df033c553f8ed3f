/*
 * Sends a patient document by e-mail over SMTP and then records the send. EnviarEmailAsync works
 * out the recipients and takes the attachment either from a stored file (imgCod) or from a PDF of
 * the DTOImpressao. It builds the HTML body through BuscaTextoBodyAsync and the requester helpers
 * below it, reads SMTP settings from the Ini SMART section and picks a subject by TipoRegistro. It
 * then hands the message to IEnvioEmailSmtp, adds an EnvEmail row and commits the unit of work.
 */
using Smart.Application.DTO.Arquivos;
using Smart.Application.DTO.Email;
using Smart.Application.DTO.Impressao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Clinico;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Operacional
{
    public class TreeNode
    {
        public int Id { get; set; }
        public int IdPai { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Children starts as an empty list, so nodes can be appended without a null check.
        /// </summary>
        public List<TreeNode> Children { get; set; } = new List<TreeNode>();
    }
    public class EmailService
    {
        private readonly IEmailRepository _repository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;
        private readonly FusoHorario _fusoHorario;
        private readonly ContadorTabela _contadorTabela;
        private readonly Ini _ini;
        private readonly ImpressaoService _impressaoService;
        private readonly ArquivosService _arquivosService;
        private readonly IEnvioEmailSmtp _envioEmailSmtp;

        public EmailService(IEmailRepository repository, IUnitOfWork unitOfWork, IRequestContext requestContext,
            FusoHorario fusoHorario, ContadorTabela contadorTabela, Ini ini, ImpressaoService impressaoService,
            ArquivosService arquivosService, IEnvioEmailSmtp envioEmailSmtp)
        {
            _repository = repository;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _fusoHorario = fusoHorario;
            _contadorTabela = contadorTabela;
            _ini = ini;
            _impressaoService = impressaoService;
            _arquivosService = arquivosService;
            _envioEmailSmtp = envioEmailSmtp;
        }

        /// <summary>
        /// Returns true once the message is sent and logged; every failure ends in an exception
        /// rather than false. paciente must be positive, and emails may be null or blank. imgCod
        /// greater than zero switches to attachment mode, and extensao only matters on the PDF
        /// path.
        /// </summary>
        public async Task<bool> EnviarEmailAsync(DTOImpressao impressao, int paciente, string[] emails, int? imgCod, string? extensao = null)
        {

            string? contentType = "";
            if (paciente <= 0)
            {
                throw new SmartWarningException("Paciente não informado para envio de e-mail.");
            }


            // A list counts as empty only when every entry is blank; one usable address keeps the
            // caller's whole list, blank entries included.
            if (emails == null || emails.Length == 0 || emails.All(string.IsNullOrWhiteSpace))
            {
                var pac = await _repository.BuscarPacPorRegAsync(paciente);
                if (pac != null)
                {
                    emails = new[] { pac.PacEmail };
                }
            }

            // An empty list reaches this point when the patient was not found or has no e-mail on
            // file.
            if (emails == null || emails.Length == 0 || emails.All(string.IsNullOrWhiteSpace))
            {
                throw new SmartWarningException("Nenhum e-mail válido encontrado para envio.");
            }

            string base64 = "";
            DTOArquivos arquivo = new DTOArquivos();


            // In attachment mode the stored file supplies content and extension; if GetBase64
            // returns null, base64 and contentType stay empty.
            if ((imgCod ?? 0) > 0)
            {
                DTOArquivos? retornoArquivo = await _arquivosService.GetBase64(imgCod);
                if (retornoArquivo != null)
                {
                    arquivo = retornoArquivo;
                    base64 = arquivo.ImgBase64;
                    contentType = arquivo.ImgExtensao;
                }
            }
            else
            {
                // ?? falls back only on null, so an empty PdfBase64 is sent as it is, while a null
                // one triggers a full render. An extensao of " PDF " becomes "pdf", and null or
                // blank also gives "pdf".
                base64 = impressao.PdfBase64 ?? await BuscaPdfAsync(impressao);
                contentType = string.IsNullOrWhiteSpace(extensao) ? "pdf" : extensao.Trim().ToLowerInvariant();
            }

            string body = await BuscaTextoBodyAsync(impressao, paciente, imgCod);

            // Each setting defaults to empty except SMTP_FROM, which defaults to the SMTP user
            // read just above.
            string smtpHost = await _ini.GetIni("SMART", "SMTP_HOST", "");
            // ParseSmtpPort throws here, before the subject or message is built, when the port is
            // missing or not a positive number.
            int smtpPort = ParseSmtpPort(await _ini.GetIni("SMART", "SMTP_PORT", ""));
            string smtpUser = await _ini.GetIni("SMART", "SMTP_USER", "");
            string smtpPwd = await _ini.GetIni("SMART", "SMTP_PWD", "");
            string smtpSsl = await _ini.GetIni("SMART", "SMTP_SSL", "");
            string smtpFrom = await _ini.GetIni("SMART", "SMTP_FROM", smtpUser);

            DTOConfiguracaoSmtp configuracaoSmtp = new DTOConfiguracaoSmtp
            {
                Host = smtpHost,
                Porta = smtpPort,
                Usuario = smtpUser,
                Senha = smtpPwd,
                Ssl = smtpSsl
            };

            // The subject starts at this default and is replaced by TipoRegistro, compared
            // case-insensitively; attachment mode overrides all of these last.
            string tituloEmail = "Resultado de Exame";
            if (impressao?.TipoRegistro?.ToUpper() == "RCL")
            {
                // For RCL the subject becomes the trimmed SmkNome of the matching Smk; if none is
                // found, the default stays.
                Smk? smk = await _repository.BuscarSmkPorCodETipoAsync(impressao.RclCod, impressao.RclTpcod);
                if (smk != null)
                {
                    tituloEmail = smk.SmkNome.Trim();
                }
            }

            if (impressao?.TipoRegistro?.ToUpper() == "PEX")
            {
                tituloEmail = "Pedido de Exame";
            }

            if (impressao?.TipoRegistro?.ToUpper() == "REC")
            {
                tituloEmail = "Receita";
            }

            if (impressao?.TipoRegistro?.ToUpper() == "ORP")
            {
                tituloEmail = "Proposta Orçamentária";
            }

            if ((imgCod ?? 0) > 0)
            {
                string tipodoc = "";
                if (!string.IsNullOrEmpty(arquivo.ImgTipoDoc))
                {
                    Tdp? tdp = await _repository.BuscarTdpPorCodAsync(arquivo.ImgTipoDoc);
                    if (tdp != null)
                    {
                        tipodoc = tdp.TdpDescr?.Trim();
                    }
                }
                // If the file has no ImgTipoDoc or no Tdp matches, the subject is just "Anexo - ".
                tituloEmail = "Anexo - " + tipodoc;
            }

            // The attachment name is "anexo." plus contentType, for example "anexo.pdf" on the PDF
            // path.
            DTOMensagemEmail mensagemEmail = new DTOMensagemEmail
            {
                Remetente = smtpFrom,
                Destinatarios = emails,
                Assunto = tituloEmail,
                CorpoHtml = body,
                AnexoBase64 = base64,
                NomeAnexoBase64 = "anexo." + contentType
            };

            // Sending comes before anything is stored, so a failed send throws out of the method
            // and leaves no EnvEmail record.
            await _envioEmailSmtp.EnviarAsync(configuracaoSmtp, mensagemEmail);

            EnvEmail envEmail = new EnvEmail();

            // The new row's id is taken from the table counter keyed "EVE".
            envEmail.EnvEmailId = await _contadorTabela.ObterContador("EVE", 0);
            envEmail.EnvEmailRclPac = paciente;


            // Only RCL sends keep the Rcl key fields; other types record just the patient.
            if (impressao?.TipoRegistro?.ToUpper() == "RCL")
            {
                envEmail.EnvEmailRclTpcod = impressao.RclTpcod;
                envEmail.EnvEmailRclCod = impressao.RclCod;
                envEmail.EnvEmailRclDthr = impressao.RclDthr;
            }

            envEmail.EnvEmailDthr = await _fusoHorario.ObterHoraUnidade();
            // Every logged send is written with status "EN".
            envEmail.EnvEmailStatus = "EN";
            // Recipients are joined with commas, so ["a", "b"] is stored as "a,b".
            envEmail.EnvEmailTo = emails != null ? string.Join(",", emails) : string.Empty;
            envEmail.EnvEmailSubject = tituloEmail;
            envEmail.EnvEmailBody = body;
            // The attachment content itself is stored on the record.
            envEmail.EnvEmailLaudo = base64;



            await _repository.AdicionarEnvEmailAsync(envEmail);
            // The added row is persisted only by this commit.
            await _unitOfWork.CommitAsync();

            return true;
        }
        private async Task<string> BuscaTextoBodyAsync(DTOImpressao impressao, int pac, int? imgCod)
        {


            string body = "";
            string psvBody = "";

            Pac paciente = await _repository.BuscarPacPorRegAsync(pac);
            string textoCorpoResultado = string.Empty;

            if ((imgCod ?? 0) <= 0)
            {
                if (impressao?.TipoRegistro?.ToUpper() == "REC")
                {
                    psvBody = await BuscaPsvBodyAsync(impressao);
                    textoCorpoResultado = "Sua receita já está pronta!";
                }
                else if (impressao?.TipoRegistro?.ToUpper() == "PEX")
                {
                    psvBody = await BuscaPsvBodyAsync(impressao);
                    textoCorpoResultado = "Seu pedido de exames já está pronto!";
                }
                else if (impressao?.TipoRegistro?.ToUpper() == "ORP")
                {
                    psvBody = await BuscaPsvBodyAsync(impressao);
                    textoCorpoResultado = "Sua proposta orçamentária nº" + impressao.orpNum + " está pronta!";
                }
                else
                {
                    psvBody = await BuscaPsvBodyAsync(impressao);
                    textoCorpoResultado = "Seu documento já está pronto!";
                }

                // The template is looked up in LAB as MAIL_C_ plus StrCod, then MAIL_C_TXT, then
                // the built-in greeting; a StrCod of 5 reads MAIL_C_5 first. A configured template
                // replaces the greeting and textoCorpoResultado entirely.
                string parametro = await _ini.GetIni("LAB", "MAIL_C_" + impressao.StrCod, "");
                if (parametro == "")
                {
                    parametro = await _ini.GetIni("LAB", "MAIL_C_TXT", "");
                    if (parametro == "")
                    {
                        body = "<h1>Olá " + paciente.PacTrat + paciente.PacNome + ", </h1><p>" + textoCorpoResultado + " (Em Anexo)</p>";
                    }
                    else
                    {
                        body = parametro;
                    }
                }
                else
                {
                    body = parametro;
                }

                // The requester line is always appended, giving an empty paragraph when no
                // requester was found.
                body = body + "<p>" + psvBody + "<ul></ul></p>";
                // The footer follows the same fallback through MAIL_P_ plus StrCod, then
                // MAIL_P_TXT, and is appended only when non-empty.
                parametro = await _ini.GetIni("LAB", "MAIL_P_" + impressao.StrCod, "");
                if (parametro == "")
                {
                    parametro = await _ini.GetIni("LAB", "MAIL_P_TXT", "");
                }

                if (parametro.Length > 0)
                {
                    body = body + "<p>" + parametro + "</p>";
                }
            }
            else
            {
                textoCorpoResultado = "Conforme solicitado, encaminhamos em anexo o arquivo relacionado ao seu atendimento";
                body = "<h1>Olá " + paciente.PacTrat + paciente.PacNome + ", </h1><p>" + textoCorpoResultado + " (Em Anexo)</p>";
            }

            // Each @PAC, in any letter case, is replaced with treatment plus name, and the four
            // tag characters are skipped. For example, "Olá @pac" becomes "Olá " followed by
            // PacTrat and PacNome.
            while (body.IndexOf("@PAC", StringComparison.OrdinalIgnoreCase) != -1)
            {
                int tagIndex = body.IndexOf("@PAC", StringComparison.OrdinalIgnoreCase);
                if (tagIndex == -1) break;
                body = body.Substring(0, tagIndex) + paciente.PacTrat + paciente.PacNome + body.Substring(tagIndex + 4);
            }

            // @REG, in any letter case, becomes the patient's PacReg as text.
            while (body.IndexOf("@REG", StringComparison.OrdinalIgnoreCase) != -1)
            {
                int tagIndex = body.IndexOf("@REG", StringComparison.OrdinalIgnoreCase);
                if (tagIndex == -1) break;
                body = body.Substring(0, tagIndex) + paciente.PacReg.ToString() + body.Substring(tagIndex + 4);
            }

            return body;
        }

        /// <summary>
        /// "587" gives 587, while "", "abc", "0" and "-1" all throw.
        /// </summary>
        private static int ParseSmtpPort(string smtpPort)
        {
            if (int.TryParse(smtpPort, out int porta) && porta > 0)
            {
                return porta;
            }

            throw new SmartErrorException("Configuracao SMTP invalida: parametro SMART/SMTP_PORT nao informado ou invalido.");
        }

        private async Task<string> BuscaPsvBodyAsync(DTOImpressao impressao)
        {
            string body = "";


            // For REC, the requester comes from the Apm found by ApmPac, ApmHsp and ApmNum.
            if (impressao.TipoRegistro == "REC")
            {

                Apm? apm = await _repository.BuscarApmAsync(impressao.ApmPac, impressao.ApmHsp, impressao.ApmNum);
                if (apm != null)
                {
                    body = await TrataPsvTextoAsync(apm.ApmMed);
                }


            }
            else if (impressao.TipoRegistro == "PEX")
            {
                Pex? pex = await _repository.BuscarPexPorPacEDthrAsync(impressao.PexPac, impressao.PexDthr);
                if (pex != null)
                {
                    body = await TrataPsvTextoAsync(pex.PexMed);
                }
            }
            else
            {
                // Any other type, ORP included, is looked up as an Rcl by patient, type code, code
                // and date-time.
                Rcl? rcl = await _repository.BuscarRclAsync(impressao.RclPac, impressao.RclTpcod, impressao.RclCod, impressao.RclDthr);
                if (rcl != null)
                {
                    if ((rcl.RclOsmSerie ?? 0) > 0)
                    {
                        Osm? osm = await _repository.BuscarOsmPorSerieENumAsync(rcl.RclOsmSerie, rcl.RclOsm);
                        if (osm != null)
                        {
                            body = await TrataPsvTextoAsync(osm.OsmMreq);
                        }
                    }

                    body = await TrataPsvTextoAsync(rcl.RclMed);
                }
            }

            return body;
        }

        /// <summary>
        /// A null or non-positive medReq compares false and yields an empty string, as does an
        /// unknown code. Otherwise the output is "Solicitante: " plus treatment, name and "("
        /// council ": " CRM UF ")", with no space before the parenthesis.
        /// </summary>
        private async Task<string> TrataPsvTextoAsync(int? medReq)
        {
            if (medReq > 0)
            {

                Psv? psv = await _repository.BuscarPsvPorCodAsync(medReq.Value);
                if (psv != null)
                {
                    return "Solicitante: " + psv.PsvTrat + psv.PsvNome + "(" + psv.PsvConselho + ": " + psv.PsvCrm + psv.PsvUf + ")";
                }


            }

            return string.Empty;
        }

        /// <summary>
        /// Renders the document through ImpressaoService and returns only its base64 content; it is
        /// called only when the caller sent no PdfBase64.
        /// </summary>
        private async Task<String> BuscaPdfAsync(DTOImpressao impressao)
        {
            var resultado = await _impressaoService.ImpressaoAsync(impressao);

            return resultado.base64;
        }



    }
}
