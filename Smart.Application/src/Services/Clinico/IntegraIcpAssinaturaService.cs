/*
 * Signs PDFs through the IntegraICP API in three stages. ConsultarClearancesAsync creates a PKCE
 * pair, stores the verifier as a per-provider parameter and lists the identity providers.
 * AutorizarAsync checks that the credential returned for that provider carries the provider's CPF
 * and stores the credential id as a token with an expiry. AssinarPdfAsync loads that token,
 * fetches the public certificate and lets Syncfusion call back into AssinarHashRawAsync for the
 * raw signature bytes. Settings come from certificate record 5 and the base URL from the ini
 * table; the credential and signature calls send the stored verifier, so the first stage must run
 * before the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.Extensao;
using Smart.Application.DTO.AssinaturaDigital;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Cadastros;
using Smart.Domain.Entities;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Pdf.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Smart.Application.Services.Clinico;

/// <summary>
/// Integração com o IntegraICP (API Gateway): autenticação PKCE (RFC 7636),
/// parametrização do <see cref="PsvToken"/> e assinatura remota de PDFs.
/// </summary>
public sealed class IntegraIcpAssinaturaService
{
    // Instância única reutilizada — nunca instancie um HttpClient por chamada.
    private static readonly HttpClient _httpClient = new();

    private readonly ICertRepository _certRepository;
    private readonly ICertParmRepository _certParmRepository;
    private readonly IPsvTokenRepository _psvTokenRepository;
    private readonly ICertificadoDigitalRepository _certificadoDigitalRepository;
    private readonly IUnitOfWork _unitOfWork;
    /// <summary>
    /// Supplies new row ids: the "TKN" counter for tokens and the "CTR" counter for per-provider
    /// parameters.
    /// </summary>
    private readonly ContadorTabela _contadorTabela;
    private readonly Ini _ini;

    public IntegraIcpAssinaturaService(
        ICertRepository certRepository,
        ICertParmRepository certParmRepository,
        IPsvTokenRepository psvTokenRepository,
        ICertificadoDigitalRepository certificadoDigitalRepository,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela,
        Ini ini)
    {
        _certRepository = certRepository;
        _certParmRepository = certParmRepository;
        _psvTokenRepository = psvTokenRepository;
        _certificadoDigitalRepository = certificadoDigitalRepository;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
        _ini = ini;
    }

    // ------------------------------------------------------------------
    //  Etapa 1 — listar certificadoras de identidade (GET /authentications)
    // ------------------------------------------------------------------

    /// <summary>
    /// Lista as certificadoras de identidade habilitadas no IntegraICP para o
    /// prestador. O desafio PKCE é gerado no backend; o verifier é gravado
    /// como parâmetro do prestador (CODE_VERIFIER).
    /// </summary>
    public async Task<List<DTOIntegraIcpClearance>> ConsultarClearancesAsync(int psvCod)
    {
        // The base URL comes back without trailing slashes, so appending "/c/..." gives a single
        // separator.
        var baseUrl = await ObterBaseUrlAsync();
        var channelId = await ObterParametroGlobalAsync("CHANNEL_ID");
        var callbackUri = await ObterParametroGlobalAsync("CALLBACK_URI");

        // The configuration is checked before anything is written, so a missing channel leaves any
        // stored verifier untouched.
        if (string.IsNullOrWhiteSpace(channelId) || string.IsNullOrWhiteSpace(callbackUri))
        {
            throw new SmartWarningException(
                "IntegraICP não está configurado. Configure o Channel em Cadastros > Certificados de Assinatura (parâmetros CHANNEL_ID e CALLBACK_URI).");
        }

        var cpfPrestador = await _certificadoDigitalRepository.BuscarPsvCpfPorCodAsync(psvCod);
        if (string.IsNullOrWhiteSpace(cpfPrestador))
        {
            throw new SmartWarningException(
                "CPF do prestador não cadastrado. Não é possível consultar certificadoras no IntegraICP.");
        }

        // PKCE: code_verifier gravado por prestador + code_challenge enviado ao IntegraICP.
        var (verifier, challenge) = PkceGenerator.Gerar();
        // SalvarParametroAsync commits at once and overwrites the previous verifier. Later
        // credential and signature calls read whichever verifier was saved last, so running this
        // stage again replaces the one paired with an earlier challenge.
        await SalvarParametroAsync(psvCod, "CODE_VERIFIER", verifier);

        var query = new Dictionary<string, string>
        {
            ["subject_key"] = Smart.Util.CpfCnpj.LimparCPF(cpfPrestador),
            ["subject_type"] = "CPF",
            ["secret_data"] = challenge,
            ["secret_type"] = "code_challenge",
            ["callback_uri"] = callbackUri
        };
        // Only the values are escaped with Uri.EscapeDataString; the keys are fixed ASCII names.
        // For example, ':' in the callback becomes %3A and '/' becomes %2F.
        var queryString = string.Join("&", query.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));

        using var resposta = await _httpClient.GetAsync($"{baseUrl}/c/{channelId}/icp/v3/authentications?{queryString}");
        var json = await resposta.Content.ReadAsStringAsync();

        // ObterCampoJson takes "message" from an "error" object or from the root. If the body has
        // neither or is not JSON, the fixed default text is used.
        if (!resposta.IsSuccessStatusCode)
        {
            throw new SmartErrorException(ObterCampoJson(json, "message")
                ?? "Falha ao consultar certificadoras no IntegraICP.");
        }

        using var doc = JsonDocument.Parse(json);
        // A missing "data" property makes GetProperty throw. A missing "clearances" array just
        // yields an empty list.
        var data = doc.RootElement.GetProperty("data");
        var lista = new List<DTOIntegraIcpClearance>();
        if (data.TryGetProperty("clearances", out var clearances))
        {
            foreach (var c in clearances.EnumerateArray())
            {
                lista.Add(new DTOIntegraIcpClearance
                {
                    ClearanceId = ObterString(c, "clearanceId"),
                    ProviderName = ObterString(c, "providerName"),
                    ProductName = ObterString(c, "productName"),
                    ClearanceEndpoint = ObterString(c, "clearanceEndpoint")
                });
            }
        }
        return lista;
    }

    // ------------------------------------------------------------------
    //  Etapa 2 — callback do IntegraICP (code + token)
    // ------------------------------------------------------------------

    /// <summary>
    /// Valida o retorno do IntegraICP e persiste o <see cref="PsvToken"/>.
    /// </summary>
    public async Task AutorizarAsync(int psvCod, string credentialId)
    {
        // Valida a credencial: o documento de identificação deve ser o do prestador logado.
        var credencial = await ObterCredencialAsync(psvCod, credentialId);

        // The comparison is skipped when either the provider's CPF or the credential's
        // identification key is blank, and authorization then proceeds.
        var cpfPrestador = await _certificadoDigitalRepository.BuscarPsvCpfPorCodAsync(psvCod);
        if (!string.IsNullOrWhiteSpace(cpfPrestador) &&
            !string.IsNullOrWhiteSpace(credencial.IdentificationKey))
        {
            // Both values pass through the same LimparCPF call before the exact ordinal
            // comparison, so only the normalised forms must match.
            var docAutenticado = Smart.Util.CpfCnpj.LimparCPF(credencial.IdentificationKey);
            var docPrestador = Smart.Util.CpfCnpj.LimparCPF(cpfPrestador!);
            if (!string.Equals(docAutenticado, docPrestador, StringComparison.Ordinal))
            {
                throw new SmartWarningException(
                    "O CPF autenticado no IntegraICP não pertence a este prestador.");
            }
        }

        var lifetimeCfg = await ObterParametroGlobalAsync("CREDENTIAL_LIFETIME");
        // A missing or non-numeric setting falls back to 3600 seconds. The empty string returned
        // for an absent parameter also fails TryParse. With "7200", the expiry is two hours after
        // agora.
        var lifetimeSegundos = int.TryParse(lifetimeCfg, out var l) ? l : 3600;
        var agora = DateTime.Now;

        // The credential id is stored as the token value, and AssinarPdfAsync later reads it back
        // from PsvTokenToken.
        var psvTokenId = await _contadorTabela.ObterContador("TKN", 1);
        await _psvTokenRepository.SalvarAsync(psvTokenId, psvCod, credentialId,
            agora, agora.AddSeconds(lifetimeSegundos));
        // The token becomes visible to ObterCredencialValidaAsync and AssinarPdfAsync only after
        // this commit.
        await _unitOfWork.CommitAsync();
    }

    /// <summary>Indica se existe credencial válida (não expirada) para o prestador.</summary>
    public async Task<bool> ObterCredencialValidaAsync(int psvCod)
        => await _psvTokenRepository.ObterValidoPorPsvCodAsync(psvCod) != null;

    // ------------------------------------------------------------------
    //  Assinatura remota de PDF (cliente Syncfusion -> hash -> API -> embed)
    // ------------------------------------------------------------------

    /// <summary>
    /// Assina um PDF: o digest SHA256 da mensagem entregue pelo Syncfusion é assinado
    /// pelo IntegraICP (RAW) e o Syncfusion embute a assinatura no documento.
    /// </summary>
    public async Task<byte[]> AssinarPdfAsync(int psvCod, byte[] pdf, bool visivel = false, int pagina = 0)
    {
        // The repository returns null when the provider has no token it considers valid, and that
        // becomes a warning asking the user to authorize first.
        var token = await _psvTokenRepository.ObterValidoPorPsvCodAsync(psvCod)
            ?? throw new SmartWarningException("Autorize o IntegraICP para assinar.");
        var credentialId = token.PsvTokenToken;

        // The credential is fetched again for its current certificate. That request sends the
        // verifier saved in stage one.
        var credencial = await ObterCredencialAsync(psvCod, credentialId);

        if (string.IsNullOrWhiteSpace(credencial.EncodedX509))
            throw new SmartErrorException("IntegraICP não retornou o certificado público da credencial.");

        // The PEM holds only the public certificate; the private-key operation happens remotely in
        // AssinarHashRawAsync.
        using var cert = X509Certificate2.CreateFromPem(credencial.EncodedX509);

        using var input = new MemoryStream(pdf);
        using var loaded = new PdfLoadedDocument(input);

        // For an invisible signature the page is forced to 0 and pagina is ignored. pagina is
        // zero-based and the message adds 1: a 3-page document with pagina=3 reports "Página
        // inválida (4)" and 3 pages.
        var pageIndex = visivel ? pagina : 0;
        if (pageIndex < 0 || pageIndex >= loaded.Pages.Count)
            throw new SmartErrorException($"Página inválida ({pageIndex + 1}). O documento contém {loaded.Pages.Count} página(s).");

        // The GUID in "N" format (32 hex digits, no hyphens) gives each signature field a distinct
        // name.
        var signature = new PdfSignature((PdfLoadedPage)loaded.Pages[pageIndex], $"SmartIntegraIcp_{Guid.NewGuid():N}", DateTime.Now);

        // CAdES + SHA256.
        signature.Settings.DigestAlgorithm = DigestAlgorithm.SHA256;
        // CAdES with SHA256 must match the HashAlgorithm reported by IntegraIcpExternalSigner.
        signature.Settings.CryptographicStandard = CryptographicStandard.CADES;

        // Assinatura invisível quando não houver carimbo visível.
        if (!visivel)
            signature.Bounds = RectangleF.Empty;

        // IPdfExternalSigner.Sign is synchronous, so the async API call is awaited with
        // GetAwaiter().GetResult(). That blocks the thread until the response arrives and rethrows
        // the original exception rather than an AggregateException.
        var externalSigner = new IntegraIcpExternalSigner(message =>
        {
            // Calcula o digest SHA256 da mensagem e o envia ao endpoint RAW.
            var digest = System.Security.Cryptography.SHA256.HashData(message);
            // The digest is computed here and sent with hashAlgorithm "RAW". The API therefore
            // signs the 32-byte hash as given instead of hashing the message again.
            return AssinarHashRawAsync(psvCod, credentialId, digest).GetAwaiter().GetResult();
        });

        // The signer's certificate is the only one in the list, and the third argument is left
        // null.
        signature.AddExternalSigner(externalSigner, new List<X509Certificate2> { cert }, null);

        using var output = new MemoryStream();
        // The external signer runs while the document is saved, so API failures surface from this
        // call.
        loaded.Save(output);
        return output.ToArray();
    }

    // ------------------------------------------------------------------
    //  Helpers privados
    // ------------------------------------------------------------------

    private async Task<DTOIntegraIcpCredencial> ObterCredencialAsync(int psvCod, string credentialId)
    {
        // Base URL, channel and verifier are read again on every call; an absent verifier is sent
        // as an empty string.
        var baseUrl = await ObterBaseUrlAsync();
        var channelId = await ObterParametroGlobalAsync("CHANNEL_ID");
        var verifier = await ObterParametroAsync(psvCod, "CODE_VERIFIER");

        // The credential id goes into the path unescaped; only the verifier is escaped.
        var url = $"{baseUrl}/c/{channelId}/icp/v3/credentials/{credentialId}" +
                  $"?secret_data={Uri.EscapeDataString(verifier)}&secret_type=code_verifier";

        using var resposta = await _httpClient.GetAsync(url);
        var json = await resposta.Content.ReadAsStringAsync();

        if (!resposta.IsSuccessStatusCode)
            throw new SmartErrorException(ObterCampoJson(json, "message")
                ?? "Falha ao consultar a credencial no IntegraICP.");

        using var doc = JsonDocument.Parse(json);
        // GetProperty throws if "data", "certificateInformation" or "subjectIdentification" is
        // missing. Individual fields default to empty through ObterString.
        var data = doc.RootElement.GetProperty("data");
        var cert = data.GetProperty("certificateInformation");
        var subject = data.GetProperty("subjectIdentification");

        return new DTOIntegraIcpCredencial
        {
            CredentialId = ObterString(data, "credentialId"),
            IdentificationKey = ObterString(subject, "identificationKey"),
            EncodedX509 = ObterString(cert, "encodedX509"),
            SubjectName = ObterString(cert, "subjectName")
        };
    }

    /// <summary>Assina um digest SHA256 (RAW) na API de assinaturas do IntegraICP.</summary>
    private async Task<byte[]> AssinarHashRawAsync(int psvCod, string credentialId, byte[] digest)
    {
        var baseUrl = await ObterBaseUrlAsync();
        var channelId = await ObterParametroGlobalAsync("CHANNEL_ID");
        // The verifier is re-read for each signature, so it must still be the one used when the
        // token was authorized.
        var verifier = await ObterParametroAsync(psvCod, "CODE_VERIFIER");

        // The property names serialize exactly as written. The digest travels as base64 (44
        // characters for 32 bytes) in a single document entry with a fixed id.
        var payload = JsonSerializer.Serialize(new
        {
            credential_id = credentialId,
            secret_type = "code_verifier",
            secret_data = verifier,
            documents = new[]
            {
                new { id = "doc_001", hash = Convert.ToBase64String(digest), filename = "Documento", hashAlgorithm = "RAW" }
            }
        });

        using var requisicao = new HttpRequestMessage(HttpMethod.Post,
            baseUrl + "/c/" + channelId + "/icp/v3/signatures")
        {
            Content = new StringContent(payload, Encoding.UTF8, "application/json")
        };

        using var resposta = await _httpClient.SendAsync(requisicao);
        var json = await resposta.Content.ReadAsStringAsync();

        if (!resposta.IsSuccessStatusCode)
            throw new SmartErrorException(ObterCampoJson(json, "message")
                ?? "Falha ao assinar com o IntegraICP.");

        using var doc = JsonDocument.Parse(json);
        var signatures = doc.RootElement.GetProperty("data").GetProperty("signatures");
        // An empty array is an error; when several signatures come back, only the first is used.
        if (signatures.GetArrayLength() == 0)
            throw new SmartErrorException("IntegraICP não retornou a assinatura solicitada.");

        var signedContent = ObterString(signatures[0], "signedContent");
        if (string.IsNullOrWhiteSpace(signedContent))
            throw new SmartErrorException("IntegraICP não retornou o conteúdo assinado.");

        // signedContent is base64-decoded into the raw signature bytes that Syncfusion embeds. A
        // value that is not valid base64 throws FormatException.
        return Convert.FromBase64String(signedContent);
    }

    private async Task<string> ObterBaseUrlAsync()
    {
        // Lê o parâmetro ICP_URL da tabela ini (seção OCUP) — sem fallback público.
        var url = await _ini.GetIni("OCUP", "ICP_URL", "");
        // There is no built-in default, so an empty ICP_URL stops every API call with a
        // configuration warning.
        if (string.IsNullOrWhiteSpace(url))
        {
            throw new SmartWarningException(
                "URL do IntegraICP não configurada. Cadastre o parâmetro ICP_URL (seção OCUP) na tabela ini.");
        }
        // For example, a configured value ending in "/" or "//" loses those characters.
        return url.TrimEnd('/');
    }

    /// <summary>Parâmetro global do IntegraICP (CHANNEL_ID, CALLBACK_URI, CREDENTIAL_LIFETIME...).</summary>
    private async Task<string> ObterParametroGlobalAsync(string nomeParametro)
    {
        // Global values are the CertCfgDefault of the matching configuration entry of certificate
        // 5, matched by name case-insensitively. A missing record or entry returns "".
        var cert = await _certRepository.ObterComParametrosAsync(5);
        var cfg = cert?.CertCfgs.FirstOrDefault(c =>
            string.Equals(c.CertCfgParam, nomeParametro, StringComparison.OrdinalIgnoreCase));
        return cfg?.CertCfgDefault ?? string.Empty;
    }

    /// <summary>Parâmetro por prestador (CODE_VERIFIER do PKCE).</summary>
    private async Task<string> ObterParametroAsync(int psvCod, string nomeParametro)
    {
        // Two lookups: the name resolves to the configuration entry's id, then the provider's
        // CertParm with that CertParmParam supplies the value. "" is returned if either lookup
        // finds nothing.
        var cert = await _certRepository.ObterComParametrosAsync(5);
        var cfg = cert?.CertCfgs.FirstOrDefault(c =>
            string.Equals(c.CertCfgParam, nomeParametro, StringComparison.OrdinalIgnoreCase));
        if (cfg == null) return string.Empty;

        var parm = (await _certParmRepository.ListarPorPsvECertAsync(psvCod, 5))
            .FirstOrDefault(p => p.CertParmParam == cfg.CertCfgId);
        return parm?.CertParmValor ?? string.Empty;
    }

    /// <summary>
    /// Upserts a per-provider value for certificate 5 and commits immediately. It throws when the
    /// parameter name is not configured, because no CertCfgId exists to link to.
    /// </summary>
    private async Task SalvarParametroAsync(int psvCod, string nomeParametro, string valor)
    {
        var cert = await _certRepository.ObterComParametrosAsync(5);
        var cfg = cert?.CertCfgs.FirstOrDefault(c =>
            string.Equals(c.CertCfgParam, nomeParametro, StringComparison.OrdinalIgnoreCase));
        if (cfg == null)
        {
            throw new SmartWarningException(
                "Parâmetro '" + nomeParametro + "' não cadastrado para IntegraICP em Cadastros > Certificados de Assinatura.");
        }

        var existente = (await _certParmRepository.ListarPorPsvECertAsync(psvCod, 5))
            .FirstOrDefault(p => p.CertParmParam == cfg.CertCfgId);

        if (existente != null)
        {
            existente.CertParmValor = valor;
            await _certParmRepository.AtualizarAsync(existente);
        }
        else
        {
            // A new row takes its id from the "CTR" counter and links to the configuration entry
            // through CertCfgId.
            await _certParmRepository.AdicionarAsync(new CertParm
            {
                CertParmId = await _contadorTabela.ObterContador("CTR", 0),
                CertParmPsvCod = psvCod,
                CertParmCertId = 5,
                CertParmParam = cfg.CertCfgId,
                CertParmValor = valor
            });
        }

        await _unitOfWork.CommitAsync();
    }

    /// <summary>
    /// A missing property or a JSON null gives "". A non-string value makes GetString throw
    /// InvalidOperationException.
    /// </summary>
    private static string ObterString(JsonElement elemento, string propriedade)
        => elemento.TryGetProperty(propriedade, out var p) ? p.GetString() ?? string.Empty : string.Empty;

    /// <summary>Extrai um campo de uma resposta JSON (raiz ou objeto "error").</summary>
    private static string? ObterCampoJson(string json, string campo)
    {
        // A body that is not JSON, such as an HTML error page, returns null so the caller uses its
        // default message.
        try
        {
            using var doc = JsonDocument.Parse(json);
            // The field inside an "error" object wins. If "error" exists but lacks the field, the
            // root is checked next.
            if (doc.RootElement.TryGetProperty("error", out var erro) && erro.TryGetProperty(campo, out var v))
                return v.GetString();
            return doc.RootElement.TryGetProperty(campo, out var r) ? r.GetString() : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}

/// <summary>
/// Assinatura externa que delega a assinatura da mensagem à função informada.
/// </summary>
public sealed class IntegraIcpExternalSigner : IPdfExternalSigner
{
    /// <summary>
    /// Receives the message bytes Syncfusion produces and returns the finished signature bytes.
    /// </summary>
    private readonly Func<byte[], byte[]> _assinarDigest;

    public IntegraIcpExternalSigner(Func<byte[], byte[]> assinarDigest)
    {
        _assinarDigest = assinarDigest;
    }

    /// <summary>
    /// Reports the same algorithm configured in signature.Settings.DigestAlgorithm.
    /// </summary>
    public string HashAlgorithm => "SHA256";

    public byte[] Sign(byte[] message, out byte[]? timeStampResponse)
    {
        // No timestamp token is returned, so the signature carries none.
        timeStampResponse = null;
        // Any exception thrown by the delegate, including API errors, propagates to Syncfusion's
        // save.
        return _assinarDigest(message);
    }
}
