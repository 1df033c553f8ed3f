/*
 * Signs clinical documents (clinical records, exam requests and prescriptions) with whichever
 * certificate provider is active for a service provider, then stores the signed PDF as a Cdg
 * record and marks the source record as signed. AssinarDocumentoToken drives the flow: it checks
 * the document is not cancelled, renders the PDF with a hash and key, dispatches to the A1,
 * SafeWeb, IntegraIcp or Certillion path, saves the Cdg and updates the matching record. The
 * Certillion path speaks SOAP to _url and REST to _rest, using the instance fields that
 * CarregarConfiguracoes loads. Those fields carry state between calls, so a signing flow must run
 * its steps in order on one instance.
 */
using Smart.Application.DTO.AssinaturaDigital;
using Smart.Domain.Entities;
using Smart.Application.DTO.Impressao;
using Smart.Domain.Enums;
using Smart.Application.Mapper.RegistroClinico;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.RCL;

namespace Smart.Application.Services.Clinico
{
    /// <summary>
    /// Each signing call records its progress in the mutable fields below, so one call must finish
    /// before the next starts on the same instance.
    /// </summary>
    public sealed class CertificadoDigitalService
    {
        /// <summary>
        /// Reads the provider's CPF and Cdg rows, and loads and updates the RCL, PEX and APM
        /// records that a signature marks as signed.
        /// </summary>
        private readonly ICertificadoDigitalRepository _repository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly Auditoria _auditoria;
        private readonly Ini _ini;
        private readonly FusoHorario _fusoHorario;
        /// <summary>
        /// Supplies the next Cdg number for each series; AssinarDocumentoToken uses the year minus
        /// 1900 as the series.
        /// </summary>
        private readonly ContadorTabela _contadorTabela;
        private readonly ImpressaoService _impressaoService;
        private readonly ICertRepository _certRepository;
        private readonly ICertParmRepository _certParmRepository;
        private readonly ICertPsvRepository _certPsvRepository;
        /// <summary>
        /// Handles the A1 path in AssinarComA1Async and returns the signed document as base64.
        /// </summary>
        private readonly AssinarDocService _assinarDocService;
        private readonly Smart.Application.Services.Clinico.SafeWebAssinaturaService _safeWebAssinaturaService;
        private readonly Smart.Application.Services.Clinico.IntegraIcpAssinaturaService _integraIcpAssinaturaService;
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Applies only to the status polling in DocumentoToken; AutorizarTokenAsync uses its own
        /// fixed 20-second wait.
        /// </summary>
        private static readonly TimeSpan IntervaloConsultaStatus = TimeSpan.FromMilliseconds(2000);
        /// <summary>
        /// DocumentoToken waits through this provider instead of the system clock, so a custom
        /// TimeProvider can drive the delay between status queries.
        /// </summary>
        private readonly TimeProvider _timeProvider;

        /// <summary>
        /// Máx. de consultas ao status da transação enquanto em progresso (código 110).
        /// </summary>
        private const int MaxConsultasEmProgresso = 10;

        /// <summary>
        /// TransacaoEmProgresso treats a response as still running when it carries this code or the
        /// message below.
        /// </summary>
        private const string StatusCodeEmProgresso = "110";
        private const string StatusMessageEmProgresso = "TRANSACTION_IN_PROGRESS";

        // Identificação da certificadora gravada no documento assinado.
        public const string AssInfoA1 = "[Certificado Digital A1]";
        /// <summary>
        /// Each AssInfo value is written to Cdg.CdgAssInfo, and the switch in AssinarDocumentoToken
        /// chooses it by provider; GravarCdg and CriarCdg default to the Certillion value.
        /// </summary>
        public const string AssInfoCertillion = "[Certificado Digital em Nuvem]";
        public const string AssInfoSafeWeb = "[Certificado Digital SafeWeb]";
        public const string AssInfoIntegraIcp = "[Certificado Digital IntegraICP]";

        /// <summary>
        /// SOAP endpoint that ComunicarAsync posts every Certillion envelope to;
        /// CarregarConfiguracoes loads it from parameter CERT_WS.
        /// </summary>
        private string _url;
        /// <summary>
        /// REST base address: UploadAsync posts the PDF to it, and DocumentoToken downloads the
        /// signed file from {_rest}/signed/{id}.
        /// </summary>
        private string _rest;
        /// <summary>
        /// Token validity taken from CERT_TEMPO; gerarXmlAutenticar leaves TokenValidity out when
        /// this is blank or "0", but criarDocumentoToken always includes it.
        /// </summary>
        private string _time;
        private string _appId;
        /// <summary>
        /// Provider CPF used as the User Identifier; every envelope builder calls Trim on it, so it
        /// must be loaded and non-null before those builders run.
        /// </summary>
        private string _cpf;
        /// <summary>
        /// One-time token value placed in the OtpValue of the Fingerprint; AutorizarToken and
        /// AssinarComCertillionAsync set it.
        /// </summary>
        private string _token;
        /// <summary>
        /// Document type (RCL, PEX or REC) that AssinarDocumentoToken sets; AssinarPorTipo uses it
        /// to choose the document name, and the method uses it to choose which record to update.
        /// </summary>
        private string _tipo;

        public CertificadoDigitalService(ICertificadoDigitalRepository repository, IUnitOfWork unitOfWork, Auditoria auditoria, Smart.Application.ServiceUtil.Ini ini, FusoHorario fusoHorario, ContadorTabela contadorTabela, ImpressaoService impressaoService, ICertRepository certRepository, ICertParmRepository certParmRepository, ICertPsvRepository certPsvRepository, AssinarDocService assinarDocService, Smart.Application.Services.Clinico.SafeWebAssinaturaService safeWebAssinaturaService, Smart.Application.Services.Clinico.IntegraIcpAssinaturaService integraIcpAssinaturaService, IHttpClientFactory httpClientFactory, TimeProvider timeProvider)
        {
            _repository = repository;
            _unitOfWork = unitOfWork;
            _auditoria = auditoria;
            _ini = ini;
            _fusoHorario = fusoHorario;
            _contadorTabela = contadorTabela;
            _impressaoService = impressaoService;
            _certRepository = certRepository;
            _certParmRepository = certParmRepository;
            _certPsvRepository = certPsvRepository;
            _assinarDocService = assinarDocService;
            _safeWebAssinaturaService = safeWebAssinaturaService;
            _integraIcpAssinaturaService = integraIcpAssinaturaService;
            // One client from the factory serves all SOAP posts, uploads and downloads of this
            // instance.
            _httpClient = httpClientFactory.CreateClient();
            _timeProvider = timeProvider;
        }

        /// <summary>
        /// Every Certillion request is this header, one ap: operation element, and then
        /// SoapEnvelopeFooter; the ap prefix is declared here.
        /// </summary>
        private string SoapEnvelopeHeader() => "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ap=\"http://esec.com.br/mss/ap\"><soapenv:Header/><soapenv:Body>";
        private string SoapEnvelopeFooter() => "</soapenv:Body></soapenv:Envelope>";

        // Resolve o valor efetivo de um parâmetro de configuração de assinatura:
        //  1) se o prestador tem valor específico para o parâmetro → retorna ele;
        //  2) senão retorna CERT_CFG.CERT_CFG_DEFAULT (global do sistema);
        //  3) fallback: chave legada do INI.
        private async Task<string> ObterParametroAsync(int psvCod, string nomeParametro, string iniSecao, string iniChave)
        {
            // The parameter definitions always come from the TipoCertificadora.Certillion entry,
            // whichever provider is active.
            var cert = await _certRepository.ObterComParametrosAsync((int)TipoCertificadora.Certillion);
            // When no CertCfg has this name, the method skips the provider and default lookups and
            // reads the INI key directly.
            var cfg = cert?.CertCfgs?.FirstOrDefault(c => c.CertCfgParam == nomeParametro);
            if (cfg != null)
            {
                // Provider values are linked to the definition by id: CertParmParam holds the
                // CertCfgId, not the parameter name.
                var valorPsv = (await _certParmRepository
                    .ListarPorPsvECertAsync(psvCod, (int)TipoCertificadora.Certillion))
                    .FirstOrDefault(p => p.CertParmParam == cfg.CertCfgId)?.CertParmValor;

                // A blank or whitespace-only provider value does not count, so the lookup falls
                // through to the global default.
                if (!string.IsNullOrWhiteSpace(valorPsv))
                    return valorPsv;

                if (!string.IsNullOrWhiteSpace(cfg.CertCfgDefault))
                    return cfg.CertCfgDefault;
            }

            // Returns whatever the INI gives for the legacy key, or "" as the supplied default
            // when the key is not set.
            return await _ini.GetIni(iniSecao, iniChave, "");
        }

        public async Task<DTOTipoAssinaturaAtivo> ObterTipoAssinaturaAtivoAsync(int psvCod)
        {
            // A provider with no active link to a certificate provider cannot sign, so this stops
            // the flow with a warning.
            var psvCert = await _certPsvRepository.ObterAtivoPorPsvCodAsync(psvCod)
                          ?? throw new SmartWarningException(
                              "Nenhuma certificadora de assinatura configurada para este prestador. Configure em Cadastros > Vínculo Prestador x Certificadora.");

            var certId = psvCert.CertPsvCertId;
            // Ids that are not in the certificate provider dictionary are reported by the name
            // "Desconhecida".
            var nome = Services.Cadastros.DominioCertificadoras.Certificadoras.GetValueOrDefault(certId, "Desconhecida");

            // Only the Certillion id asks the caller for a token, and only the SafeWeb and
            // IntegraIcp ids ask for OAuth authorization; A1 asks for neither.
            return new DTOTipoAssinaturaAtivo
            {
                CertId = certId,
                CertNome = nome,
                RequerToken = certId == (int)TipoCertificadora.Certillion,
                RequerAutorizacaoOAuth = certId == (int)TipoCertificadora.SafeWeb
                    || certId == (int)TipoCertificadora.IntegraIcp
            };
        }

        /// <summary>
        /// Carrega configurações da certificadora Certillion para o prestador informado.
        /// </summary>
        private async Task CarregarConfiguracoes(int psvCod)
        {
            // Each value is resolved separately through ObterParametroAsync, so the provider
            // value, the global default and the INI can each supply a different parameter.
            _url = await ObterParametroAsync(psvCod, "CERT_WS", "OCUP", "CERT_WS");
            _rest = await ObterParametroAsync(psvCod, "CERT_REST", "OCUP", "CERT_REST");
            _time = await ObterParametroAsync(psvCod, "CERT_TEMPO", "OCUP", "CERT_TEMPO");
            _appId = await ObterParametroAsync(psvCod, "CERT_APPID", "OCUP", "CERT_APPID");
            // The CPF comes from the provider row rather than from the parameter tables.
            _cpf = await _repository.BuscarPsvCpfPorCodAsync(psvCod);
        }

        /// <summary>
        /// Valida se o token do prestador está ativo no serviço Certillion.
        /// </summary>
        public async Task<bool> ValidarToken(int psvCod, string usrLogin)
        {
            // This call also fills the fields that every later Certillion step reads, which is why
            // AssinarComCertillionAsync calls this method first.
            await CarregarConfiguracoes(psvCod);

            // Stops before any network call when the endpoint, REST base or app id is blank,
            // because every Certillion request needs all three.
            if (string.IsNullOrWhiteSpace(_url) || string.IsNullOrWhiteSpace(_rest) || string.IsNullOrWhiteSpace(_appId))
                throw new SmartWarningException("Parâmetros de assinatura do Certillion não configurados para este prestador. Configure em Cadastros > Certificados de Assinatura.");
            if (string.IsNullOrWhiteSpace(_cpf))
                throw new SmartWarningException("CPF do prestador não cadastrado. Não é possível assinar via Certillion.");

            // Sends the TOKEN_STATUS command; the result is true only when the reply reports a
            // valid status.
            var xml = gerarXmlComunicacao();
            return await ValidarTokenAsync(xml);
        }

        private async Task<DTOImpressaoOpcao> ObterOpcoesDeImpressao()
        {
            // Each flag is true only when its INI key under CONSULT is exactly "S"; a missing key
            // falls back to "N", which gives false.
            return new DTOImpressaoOpcao
            {
                TipoImpressaoPedido = "P",
                SepararItemInternoExterno = await _ini.GetIni("CONSULT", "PED_INT_EXT_SEPARADO", "N") == "S",
                SepararItemTipoExame = await _ini.GetIni("CONSULT", "PED_EXAME_QUEBRA_TIPO", "N") == "S",
                SepararItemExterno = await _ini.GetIni("CONSULT", "PED_EXAME_IMP_PED_EXT", "N") == "S",
                SepararItemInterno = await _ini.GetIni("CONSULT", "PED_EXAME_IMP_PED_INT", "N") == "S"
            };
        }

        /// <summary>
        /// Builds the batch request that asks for a PDF to be signed by reference to the hash
        /// returned from UploadAsync, using the token already set in _token; nome becomes the
        /// DocumentName.
        /// </summary>
        public string criarDocumentoToken(string nome, string hash)
        {
            var soap = new StringBuilder();

            soap.Append(SoapEnvelopeHeader());
            soap.Append("<ap:BatchSignature>");
            soap.Append($"<BatchSignatureReqType MessagingMode=\"asynchClientServer\" SignatureStandard=\"adobepdf\" SignaturePolicy=\"AD_RB\" ApId=\"{_appId}\">");
            soap.Append($"<User Identifier=\"{_cpf.Trim()}\"/>");
            soap.Append("<DataToBeDisplayed> Assinatura Velvibex </DataToBeDisplayed>");
            soap.Append($"<Fingerprint>UseToken=true;TokenValidity={_time};OtpValue={_token}</Fingerprint>");
            soap.Append("<CertificateFilters><HsmCertificate value=\"true\"/></CertificateFilters>");
            soap.Append($"<DocumentsToBeSigned ContentType=\"application/pdf\" DocumentName=\"{nome}\" Hash=\"{hash}\"/>");
            soap.Append("</BatchSignatureReqType>");
            soap.Append("</ap:BatchSignature>");
            soap.Append(SoapEnvelopeFooter());

            return soap.ToString();
        }

        /// <summary>
        /// Builds the status query that DocumentoToken repeats for the TransactionId returned by
        /// the batch request.
        /// </summary>
        public string validarTransactionId(string transaction)
        {
            var soap = new StringBuilder();

            soap.Append(SoapEnvelopeHeader());
            soap.Append("<ap:SignatureStatusQuery>");
            soap.Append($"<SignatureStatusReq TransactionId=\"{transaction}\"/>");
            soap.Append("</ap:SignatureStatusQuery>");
            soap.Append(SoapEnvelopeFooter());

            return soap.ToString();
        }

        /// <summary>
        /// Monta XML para liberar token.
        /// </summary>
        public string gerarXmlAutenticar()
        {
            var soap = new StringBuilder();

            soap.Append(SoapEnvelopeHeader());
            soap.Append("<ap:SimpleSignature>");
            soap.Append($"<SimpleSignatureReqType SignaturePolicy=\"AD_RB\" SignatureStandard=\"cades\" TimeOut=\"1\" MessagingMode=\"asynchClientServer\" ApId=\"{_appId}\">");
            soap.Append($"<User Identifier=\"{_cpf.Trim()}\"/>");
            soap.Append("<DataToBeSigned>Liberar Token</DataToBeSigned>");

            // For example, with _time "0" the Fingerprint is "UseToken=true;OtpValue=..."; with
            // _time "60" it also carries TokenValidity=60.
            if (string.IsNullOrWhiteSpace(_time) || _time == "0")
                soap.Append($"<Fingerprint>UseToken=true;OtpValue={_token}</Fingerprint>");
            else
                soap.Append($"<Fingerprint>UseToken=true;TokenValidity={_time};OtpValue={_token}</Fingerprint>");

            soap.Append("<CertificateFilters><HsmCertificate value=\"true\"/></CertificateFilters>");
            soap.Append("</SimpleSignatureReqType>");
            soap.Append("</ap:SimpleSignature>");
            soap.Append(SoapEnvelopeFooter());

            return soap.ToString();
        }

        /// <summary>
        /// Monta XML de comunicação.
        /// </summary>
        public string gerarXmlComunicacao()
        {
            var soap = new StringBuilder();

            soap.Append(SoapEnvelopeHeader());
            soap.Append("<ap:ExecuteTokenCmd>");
            soap.Append($"<TokenCmdReq ApId=\"{_appId}\">");
            soap.Append($"<User Identifier=\"{_cpf.Trim()}\"/>");
            soap.Append("<Command>OperationType=TOKEN_STATUS</Command>");
            soap.Append("</TokenCmdReq>");
            soap.Append("</ap:ExecuteTokenCmd>");
            soap.Append(SoapEnvelopeFooter());

            return soap.ToString();
        }

        /// <summary>
        /// Valida o token usando o serviço.
        /// </summary>
        public async Task<bool> ValidarTokenAsync(string dados)
        {
            // ComunicarAsync throws on a non-2xx reply, and XDocument.Parse throws when the body
            // is not XML, so a failed check raises an exception instead of returning false.
            var resposta = await ComunicarAsync(dados);
            var doc = XDocument.Parse(resposta);
            // The match is on the local name Value with no namespace; takes the first one, and a
            // missing element becomes "", which returns false.
            var texto = doc.Descendants("Value").FirstOrDefault()?.Value ?? "";
            return texto.Contains("status=valid", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Envia XML ao serviço Certillion.
        /// </summary>
        public async Task<string> ComunicarAsync(string dados)
        {
            var content = new StringContent(dados, Encoding.UTF8, "text/xml");
            using var response = await _httpClient.PostAsync(_url, content);
            // The body is read before the status check, but on a non-2xx status
            // EnsureSuccessStatusCode throws and the body is not returned.
            var result = await response.Content.ReadAsStringAsync();
            response.EnsureSuccessStatusCode();
            return result;
        }

        /// <summary>
        /// Autoriza o token do HUB.
        /// </summary>
        public async Task<bool> AutorizarToken(string birdid)
        {
            _token = birdid;

            var xmlValidacao = gerarXmlComunicacao();
            var validado = await ValidarTokenAsync(xmlValidacao);

            if (!validado)
            {
                var xmlAutenticar = gerarXmlAutenticar();
                return await AutorizarTokenAsync(xmlAutenticar);
            }

            return validado;
        }

        /// <summary>
        /// Consulta o método responsável pela assinatura desse arquivo.
        /// </summary>
        public async Task<bool> AutorizarTokenAsync(string dados, int contador = 0)
        {
            try
            {
                var tentativa = contador;
                // With contador 0, up to 15 attempts with a 20-second wait after each in-progress
                // reply, about 300 seconds in all; contador 10 leaves 5 attempts.
                while (tentativa < 15)
                {
                    var resposta = await ComunicarAsync(dados);
                    var doc = XDocument.Parse(resposta);

                    var statusCode = doc.Descendants("StatusCode").FirstOrDefault()?.Value;
                    var statusMessage = doc.Descendants("StatusMessage").FirstOrDefault()?.Value;

                    // Here only the message marks a transaction as in progress; code 110 alone is
                    // not checked, unlike in DocumentoToken.
                    if (statusMessage == StatusMessageEmProgresso)
                    {
                        await Task.Delay(20000); // 20 segundos
                        tentativa++;
                        continue;
                    }

                    // Code 100 is the only success; 223 becomes a wrong-password warning, and any
                    // other code returns false at once without retrying.
                    if (statusCode == "100")
                        return true;

                    if (statusCode == "223")
                        throw new SmartWarningException("Senha incorreta para o usuário!");

                    return false;
                }
            }
            catch (Exception ex) when (ex is not SmartWarningException)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Gera hash MD5 de uma string.
        /// </summary>
        public static string GerarMD5(string input)
        {
            // Empty input is rejected here, though GerarImpressao always passes at least the
            // 14-digit timestamp.
            if (string.IsNullOrEmpty(input))
                throw new ArgumentNullException(nameof(input), "A string de entrada não pode ser nula ou vazia.");

            using (var md5 = MD5.Create())
            {
                var bytesEntrada = Encoding.UTF8.GetBytes(input);

                var bytesHash = md5.ComputeHash(bytesEntrada);

                return Convert.ToHexString(bytesHash).ToLower();
            }
        }

        /// <summary>
        /// Builds the key printed on a clinical record: patient#type#code#timestamp, encoded in
        /// windows-1252 and then base64.
        /// </summary>
        public string GerarBase64RclBlob(int? p_nRcl_pac, string p_sRcl_Cod, string p_sRcl_TpCod, DateTime? p_dtRcl)
        {
            // Without a patient, code or type there is no key, and the empty string flows into the
            // print call.
            if (!p_nRcl_pac.HasValue || string.IsNullOrEmpty(p_sRcl_Cod) || string.IsNullOrEmpty(p_sRcl_TpCod))
                return string.Empty;

            // A missing date gives an empty last part, for example "12#EV#A1#".
            string dataFormatada = p_dtRcl.HasValue
                ? p_dtRcl.Value.ToString("yyyy-MM-dd HH:mm:ss.fff")
                : null;

            var blobToken = $"{p_nRcl_pac}#{p_sRcl_TpCod}#{p_sRcl_Cod}#{dataFormatada}";
            // Code page 1252 is not built into .NET 8. It is available only after
            // CodePagesEncodingProvider has been registered, which the program does at its start.
            var bytes = Encoding.GetEncoding("windows-1252").GetBytes(blobToken);

            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// PEX keys have the form "PEX#patient#timestamp", with milliseconds in the timestamp, so
        /// the request time must match exactly.
        /// </summary>
        public string GerarBase64PexBlob(int? pexPac, DateTime? pexDthr)
        {
            if (!pexPac.HasValue || !pexDthr.HasValue)
                return string.Empty;

            string dataFormatada = pexDthr.HasValue
                ? pexDthr.Value.ToString("yyyy-MM-dd HH:mm:ss.fff")
                : null;

            var blobToken = $"{"PEX"}#{pexPac}#{dataFormatada}";
            var bytes = Encoding.GetEncoding("windows-1252").GetBytes(blobToken);

            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// PSC keys list the patient, then the hospital, then the number: pac 10, num 3, hsp 1
        /// gives "PSC#10#1#3" before encoding.
        /// </summary>
        public string GerarBase64PscBlob(int? pscPac, short? PscNum, short? pscHsp)
        {
            if (!pscPac.HasValue || !PscNum.HasValue || !pscHsp.HasValue)
                return string.Empty;

            var blobToken = $"{"PSC"}#{pscPac}#{pscHsp}#{PscNum}";
            var bytes = Encoding.GetEncoding("windows-1252").GetBytes(blobToken);

            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Chooses the renderer from dto.TipoRegistro, builds the hash and key that are printed
        /// inside the PDF, and returns them with the rendered document.
        /// </summary>
        private async Task<(string hash, string chave, DTOImpressaoResponse impressao)> GerarImpressao(DTOImpressao dto, DateTime dtAgora, Psv psv, int psvCod)
        {
            string hash = "";
            string chave = "";

            if (dto == null)
                throw new SmartWarningException("O objeto DTOImpressao não pode ser nulo.");

            DTOImpressaoResponse impressao;
            switch (dto.TipoRegistro)
            {
                case "REC":
                    // The hash input is the patient, the 14-digit unit time and the provider code,
                    // concatenated as text: patient 42 and provider 7 give "42" + timestamp + "7".
                    hash = GerarMD5(dto.ApmPac + dtAgora.ToString("yyyyMMddHHmmss") + psvCod);
                    chave = GerarBase64PscBlob(dto.ApmPac, dto.ApmNum, dto.ApmHsp);
                    impressao = await _impressaoService.ImprimirReceitaAsync(dto, true, hash, chave);
                    break;

                case "PEX":
                    hash = GerarMD5(dto.PexPac + dtAgora.ToString("yyyyMMddHHmmss") + psvCod);
                    chave = GerarBase64PexBlob(dto.PexPac, dto.PexDthr);
                    impressao = await _impressaoService.ImprimirPedidoExameAsync(dto, true, hash, chave);
                    break;

                // Any type other than REC or PEX is rendered as a clinical record, and its hash
                // uses the record code and the provider CRM instead of the patient and provider
                // code.
                default:
                    hash = GerarMD5(dto.RclCod + dtAgora.ToString("yyyyMMddHHmmss") + psv.PsvCrm);
                    chave = GerarBase64RclBlob(dto.RclPac, dto.RclCod, dto.RclTpcod, dto.RclDthr);
                    impressao = await _impressaoService.ImprimirRegistroClinicoAsync(dto, true, hash, chave);
                    break;
            }

            return (hash, chave, impressao);
        }

        /// <summary>
        /// Used only on the Certillion path; the name becomes the DocumentName in the batch
        /// request.
        /// </summary>
        private async Task<string> AssinarPorTipo(DTOImpressao dto, string base64)
        {
            return _tipo switch
            {
                "RCL" => await AssinarDocumento(base64, dto.RclCod + dto.RclPac),
                "PEX" => await AssinarDocumento(base64, dto.PexPac + "PEDIDO DE EXAME"),
                "REC" => await AssinarDocumento(base64, "PRESCRICAO"),
                _ => throw new SmartErrorException("Tipo de documento desconhecido para assinatura!")
            };
        }

        /// <summary>
        /// Signs one document end to end and returns the stored Cdg, or null when the signature is
        /// empty or the Cdg number is not positive.
        /// </summary>
        public async Task<DTOCdg> AssinarDocumentoToken(DTOImpressao dtoImpressao, string path, string usrLogin, string birdid, int psvCod, string rclTipo)
        {
            // Cancelled documents are rejected before anything is rendered or sent.
            await ValidarStatusDocumento(dtoImpressao);

            // rclTipo chooses the document name and the record to update, while
            // dtoImpressao.TipoRegistro chooses the renderer, so callers must pass matching
            // values.
            _tipo = rclTipo;
            var tipoAtivo = await ObterTipoAssinaturaAtivoAsync(psvCod);

            var psv = await _repository.BuscarPsvPorCodAsync(psvCod);
            if (psv == null)
                throw new SmartErrorException("Prestador de serviço não encontrado.");

            // The unit's local time feeds both the hash and the Cdg series, so both refer to the
            // same moment.
            DateTime dtAgora = await _fusoHorario.ObterHoraUnidade();

            dtoImpressao.Opcoes = await ObterOpcoesDeImpressao();

            // The key is printed inside the PDF but not stored; only the MD5 is kept, in CdgHash.
            var (hashMD5, _, impressao) = await GerarImpressao(dtoImpressao, dtAgora, psv, psvCod);
            if (string.IsNullOrEmpty(impressao?.base64))
                throw new SmartErrorException("Falha ao gerar arquivo para assinatura!");

            // Each branch returns the signed PDF as base64 together with the label written to
            // CdgAssInfo; a provider without a branch gets a warning.
            var (retornoAssinatura, assInfo) = tipoAtivo.CertId switch
            {
                (int)TipoCertificadora.A1 => (await AssinarComA1Async(psvCod, impressao.base64), AssInfoA1),
                (int)TipoCertificadora.Certillion => (await AssinarComCertillionAsync(dtoImpressao, usrLogin, birdid, psvCod, impressao.base64), AssInfoCertillion),
                (int)TipoCertificadora.SafeWeb => (await AssinarComSafeWebAsync(psvCod, impressao.base64), AssInfoSafeWeb),
                (int)TipoCertificadora.IntegraIcp => (await AssinarComIntegraIcpAsync(psvCod, impressao.base64), AssInfoIntegraIcp),
                _ => throw new SmartWarningException($"Assinatura via {tipoAtivo.CertNome} ainda não implementada.")
            };

            if (retornoAssinatura.Length > 0)
            {
                string titulo = "";
                // The series is the year minus 1900; for example, the year 2000 gives series 100,
                // and the number is counted within that series.
                int serie = dtAgora.Year - 1900;
                int num = await _contadorTabela.ObterContador("CDG", serie);

                // A _tipo other than the three known values leaves the title empty and the patient
                // 0.
                int? pac = 0;

                if (_tipo == "RCL")
                {
                    titulo = dtoImpressao.RclCod;
                    pac = dtoImpressao.RclPac;
                }
                else if (_tipo == "PEX")
                {
                    titulo = "PEDIDO DE EXAME";
                    pac = dtoImpressao.PexPac;
                }
                else if (_tipo == "REC")
                {
                    titulo = "PRESCRICAO";
                    pac = dtoImpressao.ApmPac;
                }

                // Only the SafeWeb path records its provider id on the Cdg; every other path
                // stores null.
                int? certificadora = tipoAtivo.CertId == (int)TipoCertificadora.SafeWeb
                    ? (int)TipoCertificadora.SafeWeb
                    : null;

                var cdg = await GravarCdg(serie, num, titulo, usrLogin, false, retornoAssinatura, pac, hashMD5, assInfo, certificadora);

                // Each record is updated only after the Cdg is saved, and it points at the same
                // series and number.
                if (cdg.CdgNum > 0)
                {
                    bool hasChanges = false;
                    if (_tipo == "RCL")
                    {
                        // Loads a tracked entity, so the changes below are written by the commit;
                        // the nullable keys must have values, or .Value throws.
                        var rcl = await _repository.BuscarRclPorChaveComTrackingAsync(dtoImpressao.RclPac.Value, dtoImpressao.RclTpcod, dtoImpressao.RclCod, dtoImpressao.RclDthr.Value);
                        if (rcl != null)
                        {
                            // A record with status "X" changes to "L" when it is signed; every
                            // other status stays as it was.
                            if (rcl.RclStat == "X") rcl.RclStat = "L";
                            rcl.RclCdgSerie = serie;
                            rcl.RclCdgNum = num;
                            rcl.RclIndAss = "S";

                            await _repository.AtualizarRclAsync(rcl);
                            await _unitOfWork.CommitAsync();
                            hasChanges = true;
                            // The audit query opens after the commit; the matching
                            // RealizaAuditoria call below runs only for RCL.
                            await _auditoria.IniciaQuery();
                        }
                    }
                    else if (_tipo == "PEX")
                    {
                        var pex = await _repository.BuscarPexPorChaveComTrackingAsync(dtoImpressao.PexPac.Value, dtoImpressao.PexDthr.Value);
                        if (pex != null)
                        {
                            pex.PexCdgSerie = serie;
                            pex.PexCdgNum = num;
                            pex.PexIndAss = "S";

                            await _repository.AtualizarPexAsync(pex);
                            await _unitOfWork.CommitAsync();
                            hasChanges = true;
                        }
                    }
                    else if (_tipo == "REC")
                    {
                        var apm = await _repository.BuscarApmPorChaveComTrackingAsync(dtoImpressao.ApmPac.Value, dtoImpressao.ApmHsp.Value, dtoImpressao.ApmNum.Value);
                        if (apm != null)
                        {
                            apm.ApmCdgSerie = serie;
                            apm.ApmCdgNum = num;
                            apm.ApmIndAss = "S";

                            await _repository.AtualizarApmAsync(apm);
                            await _unitOfWork.CommitAsync();
                            hasChanges = true;
                        }
                    }

                    // Audit applies only to clinical records, and only when a record was found and
                    // updated.
                    if (hasChanges && _tipo == "RCL")
                    {
                        await _auditoria.RealizaAuditoria();
                    }
                    return cdg;
                }
            }
            // Reached when the signature is empty or the Cdg number is not positive; no record is
            // marked as signed in either case.
            return null;
        }

        private async Task<string> AssinarComCertillionAsync(DTOImpressao dtoImpressao, string usrLogin,
            string birdid, int psvCod, string base64Documento)
        {
            // ValidarToken also loads the provider settings; a token is needed only when no valid
            // session exists.
            if (!await ValidarToken(psvCod, usrLogin))
            {
                if (string.IsNullOrWhiteSpace(birdid))
                    throw new SmartWarningException("Informe o token para assinar.");

                if (!await AutorizarToken(birdid))
                    throw new SmartErrorException("Não foi possível autenticar com o token fornecido!");
            }

            // Stores the token that criarDocumentoToken places in the request; when birdid is
            // null, the OtpValue is empty.
            _token = birdid ?? string.Empty;

            return await AssinarPorTipo(dtoImpressao, base64Documento);
        }

        private async Task<string> AssinarComA1Async(int psvCod, string base64Documento)
        {
            // The A1 service receives the provider code both as an argument and inside the
            // request.
            var request = new DTOAssinaturaA1Request { Base64 = base64Documento, PsvCod = psvCod };
            var resposta = await _assinarDocService.AssinarComCertificadoDoPrestadorAsync(psvCod, request);
            return resposta.Base64Assinado;
        }

        private async Task<string> AssinarComSafeWebAsync(int psvCod, string base64Documento)
        {
            // SafeWeb and IntegraIcp work on raw bytes, so the PDF is decoded here and the signed
            // result is encoded back to base64 to match the other paths.
            var pdfBytes = Convert.FromBase64String(base64Documento);
            var assinadoBytes = await _safeWebAssinaturaService.AssinarAsync(psvCod, pdfBytes);
            return Convert.ToBase64String(assinadoBytes);
        }

        private async Task<string> AssinarComIntegraIcpAsync(int psvCod, string base64Documento)
        {
            var pdfBytes = Convert.FromBase64String(base64Documento);
            var assinadoBytes = await _integraIcpAssinaturaService.AssinarPdfAsync(psvCod, pdfBytes, false, 0);
            return Convert.ToBase64String(assinadoBytes);
        }

        /// <summary>
        /// Uploads the PDF, then signs it by reference to the identifier the upload returned, and
        /// returns the signed PDF as base64.
        /// </summary>
        public async Task<string> AssinarDocumento(string base64, string nomeArquivo)
        {
            var hash = await UploadAsync(base64);
            // UploadAsync reports an HTTP failure through this prefix rather than by throwing, so
            // the prefix is checked before the value is used as a hash.
            if (hash.StartsWith("ERRO - "))
                throw new SmartErrorException("Falha ao realizar assinatura!");
            var retornoAssinatura = await DocumentoToken(nomeArquivo, hash);

            // DownloadFileAsync returns an empty string on failure, so this check is what turns a
            // failed download into an error.
            if (string.IsNullOrWhiteSpace(retornoAssinatura))
                throw new SmartErrorException("Falha ao realizar assinatura!");

            return retornoAssinatura;
        }

        /// <summary>
        /// Cria um documento e assina o mesmo.
        /// </summary>
        public async Task<string> DocumentoToken(string documento, string hash)
        {
            string xmlDados = criarDocumentoToken(documento, hash);
            string xmlResponse = await ComunicarAsync(xmlDados);

            XDocument doc = XDocument.Parse(xmlResponse);
            // The element is matched by local name only, so a namespace prefix in the reply does
            // not stop the match.
            string transactionId = GetAttributeValue(doc, "BatchSignatureRespType", "TransactionId");

            if (string.IsNullOrEmpty(transactionId))
                throw new SmartErrorException("TransactionId não encontrado.");

            string xmlValidar = validarTransactionId(transactionId);

            // Espera até o certificado estar pronto, com limite de tentativas. Sem limite,
            // um status que fique em 110 para sempre deixaria o usuário sem resposta.
            int consultasEmProgresso = 0;
            XDocument docStatus;
            string statusCode;
            while (true)
            {
                string statusXml = await ComunicarAsync(xmlValidar);
                docStatus = XDocument.Parse(statusXml);
                // Descendants with a plain string matches only elements outside any namespace,
                // unlike GetAttributeValue.
                statusCode = GetElementValue(docStatus, "StatusCode");

                // With the limit of 10, a status that stays in progress ends after the tenth query
                // and nine waits of 2 seconds each, about 18 seconds.
                if (!TransacaoEmProgresso(docStatus, statusCode))
                    break;

                if (++consultasEmProgresso >= MaxConsultasEmProgresso)
                    throw new SmartErrorException("Esgotada a tentativa de certificação.");

                await Task.Delay(IntervaloConsultaStatus, _timeProvider);
            }

            // Any final code other than 100 fails, and the provider's StatusMessage is put into
            // the error text.
            if (statusCode != "100")
                throw new SmartErrorException("Falha na assinatura: " + GetElementValue(docStatus, "StatusMessage"));

            // The download id comes from the status reply, not from the batch reply; if it is
            // missing, the URL ends in "/signed/" and the download fails.
            var transactionIdStatus = GetAttributeValue(docStatus, "DocumentSignatureStatus", "TransactionId");
            var url = $"{_rest}/signed/{transactionIdStatus}";

            return await DownloadFileAsync(url);
        }

        /// <summary>
        /// Either signal counts: code 110, or any StatusMessage whose trimmed text equals
        /// TRANSACTION_IN_PROGRESS.
        /// </summary>
        private static bool TransacaoEmProgresso(XDocument doc, string statusCode)
        {
            if (statusCode == StatusCodeEmProgresso)
                return true;
            return doc.Descendants("StatusMessage")
                .Any(e => e.Value.Trim() == StatusMessageEmProgresso);
        }

        /// <summary>
        /// Returns the value of the element after skipping skip matches, or null when there are not
        /// enough matches.
        /// </summary>
        private string GetElementValue(XDocument doc, string elementName, int skip = 0)
        {
            return doc.Descendants(elementName).Skip(skip).FirstOrDefault()?.Value;
        }

        /// <summary>
        /// Scans every element in document order and returns the attribute of the first one with
        /// this local name, or null when the element or the attribute is missing.
        /// </summary>
        private string GetAttributeValue(XDocument doc, string elementName, string attributeName)
        {
            return doc.Descendants()
                      .FirstOrDefault(e => e.Name.LocalName == elementName)
                      ?.Attribute(attributeName)
                      ?.Value;
        }

        /// <summary>
        /// Faz o download de um arquivo da URL informada.
        /// </summary>
        public async Task<string> DownloadFileAsync(string url)
        {
            try
            {
                using var response = await _httpClient.GetAsync(url);
                // A non-2xx status throws here and ends up as an empty string below.
                response.EnsureSuccessStatusCode();
                byte[] arquivoBytes = await response.Content.ReadAsByteArrayAsync();

                return Convert.ToBase64String(arquivoBytes);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Upload de um arquivo codificado em base64.
        /// </summary>
        public async Task<string> UploadAsync(string base64)
        {
            // Input that is not valid base64 throws a FormatException here, before any request is
            // sent.
            var fileBytes = Convert.FromBase64String(base64);

            using var content = new ByteArrayContent(fileBytes);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");

            using var response = await _httpClient.PostAsync(_rest, content);
            var result = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine($"Erro ao enviar PDF: {response.StatusCode} - {result}");
                // A failed upload returns this text instead of throwing; AssinarDocumento stops on
                // it.
                return $"ERRO - {response.StatusCode}";
            }

            return result;
        }

        /// <summary>
        /// Saves the signed document as one Cdg, or as two Cdgs when SMART/BD_CDG_CAX holds an
        /// integer, then commits.
        /// </summary>
        public async Task<DTOCdg> GravarCdg(int serie, int num, string titulo, string usr_login,
            bool ass_cert_empresa, string? texto, int? pacReg, string hash, string assInfo = AssInfoCertillion,
            int? certificadora = null)
        {
            string caxString = await _ini.GetIni("SMART", "BD_CDG_CAX", "");
            // Takes its own timestamp, so CdgDthrReg can differ slightly from the time used for
            // the hash and the series.
            DateTime dtAgora = await _fusoHorario.ObterHoraUnidade();

            int caxId = 0;
            // For example, "5" gives caxId 5 and enables the split; a blank or non-numeric value
            // such as "abc" disables it.
            bool cdgCax = !string.IsNullOrEmpty(caxString) && int.TryParse(caxString, out caxId);

            // In the split mode the main record has no text; the second record holds the signed
            // PDF and both records carry the same caxId.
            string textoPrincipal = cdgCax ? null : texto;

            var cdgPrincipal = CriarCdg(serie, num, titulo, usr_login, ass_cert_empresa, textoPrincipal, pacReg, hash, dtAgora, assInfo, certificadora);
            if (cdgCax) cdgPrincipal.CdgCaxId = caxId;

            Cdg? cdgCaixa = null;
            if (cdgCax)
            {
                cdgCaixa = CriarCdg(serie, num, titulo, usr_login, ass_cert_empresa, texto, pacReg, hash, dtAgora, assInfo, certificadora);
                cdgCaixa.CdgCaxId = caxId;
            }

            var cdgGravado = await _repository.GravarCdgAsync(cdgPrincipal, cdgCaixa, cdgCax ? caxId : null);

            await _unitOfWork.CommitAsync();

            return CdgDTOCdg.ToDto(cdgGravado);
        }

        /// <summary>
        /// Every record is marked as PDF; the same arguments produce the main record and its copy
        /// in GravarCdg.
        /// </summary>
        private Cdg CriarCdg(int serie, int num, string titulo, string usrLogin, bool assCertEmpresa,
            string? texto, int? pacReg, string hash, DateTime dthr, string assInfo = AssInfoCertillion, int? certificadora = null)
        {
            return new Cdg
            {
                CdgSerie = serie,
                CdgNum = num,
                CdgTitulo = titulo,
                CdgUsrLogin = usrLogin,
                CdgDthrReg = dthr,
                CdgAssCertEmpresa = assCertEmpresa,
                CdgTexto = texto,
                CdgAssInfo = assInfo,
                CdgFormato = "PDF",
                CdgPacReg = pacReg,
                CdgHash = hash,
                CdgCertificadora = certificadora
            };
        }

        /// <summary>
        /// Passes the four record keys to the repository and returns its answer.
        /// </summary>
        public async Task<bool> VerificaCdg(DTORegistroClinico registroClinico)
        {
            return await _repository.VerificarCdgPorRclAsync(
                registroClinico.RclPac,
                registroClinico.RclTpcod,
                registroClinico.RclCod,
                registroClinico.RclDthr
            );
        }

        /// <summary>
        /// Blocks signing of cancelled documents; the type is compared ignoring case, and other
        /// types are not checked.
        /// </summary>
        public async Task ValidarStatusDocumento(DTOImpressao dtoImpressao)
        {
            var tipo = dtoImpressao.TipoRegistro;
            if (tipo.Equals("RCL", StringComparison.OrdinalIgnoreCase))
            {
                // The keys for the given type must have values, or .Value throws before the query
                // runs.
                var rcl = await _repository.ValidarStatusRclAsync(dtoImpressao.RclPac.Value, dtoImpressao.RclTpcod,
                    dtoImpressao.RclCod, dtoImpressao.RclDthr.Value);
                // An RCL counts as cancelled by status "C", while REC and PEX count as cancelled
                // when the repository returns "S"; a record that is not found does not block
                // signing.
                if (rcl is not null && rcl.RclStat == "C")
                {
                    throw new SmartWarningException("Não é possível assinar um laudo com status cancelado.");
                }
            }
            else if (tipo.Equals("REC", StringComparison.OrdinalIgnoreCase))
            {
                var statusApm = await _repository.ValidarStatusApmAsync(dtoImpressao.ApmPac.Value,
                    dtoImpressao.ApmHsp.Value, dtoImpressao.ApmNum.Value);
                if (statusApm == "S")
                {
                    throw new SmartWarningException("Não é possível assinar receita com status cancelado.");
                }
            }
            else if (tipo.Equals("PEX", StringComparison.OrdinalIgnoreCase))
            {
                var statusPex = await _repository.ValidarStatusPexAsync(dtoImpressao.PexPac.Value,
                    dtoImpressao.PexDthr.Value);
                if (statusPex == "S")
                {
                    throw new SmartWarningException("Não é possível assinar pedido com status cancelado.");
                }
            }
        }
    }
}
