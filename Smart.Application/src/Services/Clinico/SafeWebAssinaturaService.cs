/*
 * Drives an OAuth authorization-code flow with PKCE (a proof value sent when authorizing and a
 * secret verifier sent when exchanging the code) and PAdES PDF signing against a remote signing
 * service, one provider (psvCod) at a time. GerarUrlAutorizacaoAsync builds the URL the user
 * opens. TrocarCodigoPorTokenAsync then exchanges the returned code and stores the access token
 * with its expiry. AssinarAsync and ValidarAssinaturaAsync work only while the repository still
 * returns a valid stored token for that provider. Provider settings come from certificate
 * parameters through ObterParametroAsync, the base URL comes from the ini table, and every HTTP
 * call shares one static HttpClient.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Application.ServiceUtil;
using Smart.Util;

namespace Smart.Application.Services.Clinico;

public sealed class SafeWebAssinaturaService
{
    /// <summary>
    /// One client is shared by every instance and call, so connections are reused rather than
    /// opened per request.
    /// </summary>
    private static readonly HttpClient _httpClient = new();
    private const string AliasAssinatura = "Arquivo123_PDF";

    private readonly ICertRepository _certRepository;
    private readonly ICertParmRepository _certParmRepository;
    private readonly ICertPsvRepository _certPsvRepository;
    private readonly IPsvTokenRepository _psvTokenRepository;
    private readonly ICertificadoDigitalRepository _certificadoDigitalRepository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ContadorTabela _contadorTabela;
    private readonly Ini _ini;

    public SafeWebAssinaturaService(
        ICertRepository certRepository,
        ICertParmRepository certParmRepository,
        ICertPsvRepository certPsvRepository,
        IPsvTokenRepository psvTokenRepository,
        ICertificadoDigitalRepository certificadoDigitalRepository,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela,
        Ini ini)
    {
        _certRepository = certRepository;
        _certParmRepository = certParmRepository;
        _certPsvRepository = certPsvRepository;
        _psvTokenRepository = psvTokenRepository;
        _certificadoDigitalRepository = certificadoDigitalRepository;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
        _ini = ini;
    }

    /// <summary>
    /// Builds the authorize URL from the provider's stored parameters; response_type and
    /// code_challenge_method fall back to "code" and "S256" when blank, while a missing client id,
    /// redirect URI or code challenge stops the flow with a warning.
    /// </summary>
    public async Task<string> GerarUrlAutorizacaoAsync(int psvCod)
    {
        string responseType = await ObterParametroAsync(psvCod, "RESPONSE_TYPE");
        string clientId = await ObterParametroAsync(psvCod, "CLIENT_ID");
        string scope = await ObterParametroAsync(psvCod, "SCOPE");
        string codeChallengeMethod = await ObterParametroAsync(psvCod, "CODE_CHALLENGE_METHOD");
        string codeChallenge = await ObterParametroAsync(psvCod, "CODE_CHALLENGE");
        string redirectUri = await ObterParametroAsync(psvCod, "REDIRECT_URI_PEP");
        string lifetime = await ObterParametroAsync(psvCod, "LIFETIME");

        if (string.IsNullOrWhiteSpace(clientId) ||
            string.IsNullOrWhiteSpace(redirectUri) ||
            string.IsNullOrWhiteSpace(codeChallenge))
        {
            throw new SmartWarningException("SafeWeb não está configurado para este prestador. Configure em Cadastros > Certificados de Assinatura / Vínculo Prestador x Certificadora (parâmetro REDIRECT_URI_PEP e o par code_verifier/code_challenge).");
        }

        // O SafeWeb espera o 'lifetime' em segundos. O parâmetro do cadastro é em dias.
        string lifetimeSegundos = int.TryParse(lifetime, out int dias) ? (dias * 86400).ToString() : lifetime;

        // Worked lifetime: a stored "30" becomes 30 * 86400 = "2592000"; a value that is not an
        // integer, including an empty one, is passed through unchanged.
        var parametros = new Dictionary<string, string>
        {
            ["response_type"] = string.IsNullOrWhiteSpace(responseType) ? "code" : responseType,
            ["client_id"] = clientId,
            ["lifetime"] = lifetimeSegundos,
            ["scope"] = scope,
            ["code_challenge_method"] = string.IsNullOrWhiteSpace(codeChallengeMethod) ? "S256" : codeChallengeMethod,
            ["code_challenge"] = codeChallenge,
            ["redirect_uri"] = redirectUri
        };

        // Only the values are percent-escaped, because the keys are fixed ASCII names; an empty
        // scope still appears as "scope=".
        string queryString = string.Join("&",
            parametros.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));

        return await ObterBaseUrlAsync() + "/oauth/authorize?" + queryString;
    }

    /// <summary>
    /// Second step of the flow: exchanges the authorization code for an access token, checks the
    /// authenticated CPF against the provider, and saves the token with its expiry in one commit.
    /// </summary>
    public async Task TrocarCodigoPorTokenAsync(int psvCod, string code)
    {
        if (string.IsNullOrWhiteSpace(code))
        {
            throw new SmartWarningException("Código de autorização do SafeWeb não informado.");
        }

        string clientId = await ObterParametroAsync(psvCod, "CLIENT_ID");
        string clientSecret = await ObterParametroAsync(psvCod, "CLIENT_SECRET");
        string redirectUri = await ObterParametroAsync(psvCod, "REDIRECT_URI_PEP");
        string codeVerifier = await ObterParametroAsync(psvCod, "CODE_VERIFIER");

        // The redirect URI is not required here and is sent as an empty string when unset, since
        // the parameter lookup returns empty rather than null.
        if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret) || string.IsNullOrWhiteSpace(codeVerifier))
        {
            throw new SmartWarningException("SafeWeb não está configurado para este prestador. Configure em Cadastros > Certificados de Assinatura / Vínculo Prestador x Certificadora.");
        }

        using var corpo = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["client_id"] = clientId,
            ["client_secret"] = clientSecret,
            ["code"] = code,
            ["redirect_uri"] = redirectUri!,
            ["code_verifier"] = codeVerifier
        });

        string baseUrl = await ObterBaseUrlAsync();
        using var resposta = await _httpClient.PostAsync(baseUrl + "/oauth/token", corpo);
        string conteudo = await resposta.Content.ReadAsStringAsync();

        // A failed token call surfaces the service's error_description when the body is JSON with
        // that field, otherwise a generic warning.
        if (!resposta.IsSuccessStatusCode)
        {
            throw new SmartWarningException(ObterCampoJson(conteudo, "error_description") ?? "Falha ao autorizar com o SafeWeb.");
        }

        using JsonDocument json = JsonDocument.Parse(conteudo);
        string? accessToken = json.RootElement.TryGetProperty("access_token", out JsonElement tokenEl)
            ? tokenEl.GetString()
            : null;
        // When expires_in is missing or not an Int32, the token is treated as valid for 3600
        // seconds.
        int expiresIn = json.RootElement.TryGetProperty("expires_in", out JsonElement expiresEl) && expiresEl.TryGetInt32(out int expires)
            ? expires
            : 3600;
        string? identificacaoTitular = json.RootElement.TryGetProperty("authorized_identification", out JsonElement titularEl)
            ? titularEl.GetString()
            : null;

        if (string.IsNullOrWhiteSpace(accessToken))
        {
            throw new SmartErrorException("SafeWeb não retornou um token de acesso válido.");
        }

        string? cpfPrestador = await _certificadoDigitalRepository.BuscarPsvCpfPorCodAsync(psvCod);
        // The CPF check runs only when both the service's authorized identification and the
        // provider's CPF are present; both are normalized with LimparCPF before an exact ordinal
        // comparison, so formatting differences do not cause a mismatch.
        if (!string.IsNullOrWhiteSpace(identificacaoTitular) && !string.IsNullOrWhiteSpace(cpfPrestador))
        {
            string cpfAutenticado = CpfCnpj.LimparCPF(identificacaoTitular);
            string cpfEsperado = CpfCnpj.LimparCPF(cpfPrestador);
            if (!string.Equals(cpfAutenticado, cpfEsperado, StringComparison.Ordinal))
            {
                throw new SmartWarningException("O CPF autenticado no SafeWeb não pertence a este prestador.");
            }
        }

        DateTime now = DateTime.Now;
        // The token row id comes from the "TKN" counter; validity runs from local now to now plus
        // expiresIn, e.g. 3600 seconds gives a one-hour window.
        int id = await _contadorTabela.ObterContador("TKN", 1);
        await _psvTokenRepository.SalvarAsync(id, psvCod, accessToken, now, now.AddSeconds(expiresIn));
        await _unitOfWork.CommitAsync();
    }

    /// <summary>
    /// Reports only whether the repository returns a valid token for the provider; it makes no call
    /// to the service.
    /// </summary>
    public async Task<bool> ObterTokenValidoAsync(int psvCod)
    {
        return await _psvTokenRepository.ObterValidoPorPsvCodAsync(psvCod) != null;
    }

    /// <summary>
    /// Signs a PDF in four calls that must run in this order: start uploads the Base64 file and
    /// returns a document id, info reads the page count, apply places one visible stamp per page,
    /// and finish returns the signed file.
    /// </summary>
    public async Task<byte[]> AssinarAsync(int psvCod, byte[] pdf)
    {
        var tokenEntidade = await _psvTokenRepository.ObterValidoPorPsvCodAsync(psvCod);
        if (tokenEntidade == null)
        {
            throw new SmartWarningException("Autorize o SafeWeb para assinar.");
        }

        string accessToken = tokenEntidade.PsvTokenToken;
        string pdfBase64 = Convert.ToBase64String(pdf);

        // Any non-success status throws inside EnviarAsync, and a success body that is not JSON
        // makes JsonDocument.Parse throw.
        string iniciarResposta = await EnviarAsync(HttpMethod.Post, "/oauth/pades-signature/start",
            accessToken, JsonSerializer.Serialize(new { file = new { content = pdfBase64 } }));
        string documentId;
        using (JsonDocument inicioDoc = JsonDocument.Parse(iniciarResposta))
        {
            documentId = inicioDoc.RootElement.TryGetProperty("id", out JsonElement idEl)
                ? idEl.GetString() ?? string.Empty
                : string.Empty;
        }

        if (string.IsNullOrWhiteSpace(documentId))
        {
            throw new SmartErrorException("SafeWeb não retornou o identificador do documento.");
        }

        string infoResposta = await EnviarAsync(HttpMethod.Get,
            $"/oauth/pades-signature/info?documentId={documentId}", accessToken, null);
        int pagesCount;
        using (JsonDocument infoDoc = JsonDocument.Parse(infoResposta))
        {
            // A missing or non-integer pagesCount defaults to a single page.
            pagesCount = infoDoc.RootElement.TryGetProperty("pagesCount", out JsonElement pagesCountEl) &&
                         pagesCountEl.TryGetInt32(out int quantidadePaginas)
                ? quantidadePaginas
                : 1;
        }

        var (largura, posX, posY, altura) = await ObterPosicaoCarimboAsync(psvCod);

        // Page numbers are zero-based: a 3-page document yields stamps for pages 0, 1 and 2, and
        // Math.Max ensures at least page 0 even if the service reports 0 or a negative count.
        var assinaturas = Enumerable.Range(0, Math.Max(pagesCount, 1))
            .Select(pagina => new
            {
                posX,
                posY,
                width = largura,
                height = altura,
                pageNumber = pagina,
                text = (string?)null
            });

        // All stamps share the same position and size from ObterPosicaoCarimboAsync and the fixed
        // alias; null text serializes as JSON null.
        string applyCorpo = JsonSerializer.Serialize(new
        {
            documentId,
            id = 1,
            alias = AliasAssinatura,
            signatures = assinaturas
        });
        await EnviarAsync(HttpMethod.Post, "/oauth/pades-signature/apply", accessToken, applyCorpo);

        string finalizarResposta = await EnviarAsync(HttpMethod.Get,
            $"/oauth/pades-signature/finish?documentId={documentId}", accessToken, null);
        string? conteudoAssinado;
        using (JsonDocument finalizarDoc = JsonDocument.Parse(finalizarResposta))
        {
            conteudoAssinado = finalizarDoc.RootElement.TryGetProperty("content", out JsonElement contentEl)
                ? contentEl.GetString()
                : null;
        }

        if (string.IsNullOrWhiteSpace(conteudoAssinado))
        {
            throw new SmartErrorException("SafeWeb não retornou o documento assinado.");
        }

        // The finish response carries the signed PDF as Base64; invalid Base64 makes
        // FromBase64String throw a FormatException.
        return Convert.FromBase64String(conteudoAssinado);
    }

    /// <summary>
    /// Returns true only when the response lists at least one signature and every one has
    /// signatureValidation equal to 1; an empty input throws, and a missing token throws a warning.
    /// </summary>
    public async Task<bool> ValidarAssinaturaAsync(int psvCod, string conteudoBase64)
    {
        if (string.IsNullOrWhiteSpace(conteudoBase64))
        {
            throw new SmartWarningException("Documento sem conteúdo para validar a assinatura.");
        }

        var tokenEntidade = await _psvTokenRepository.ObterValidoPorPsvCodAsync(psvCod);
        if (tokenEntidade == null)
        {
            throw new SmartWarningException("Autorize o SafeWeb para validar a assinatura.");
        }

        // Unlike the start call, the file is sent as a plain Base64 string in "file" rather than
        // inside a nested "content" object.
        string corpo = JsonSerializer.Serialize(new { file = conteudoBase64 });
        string resposta = await EnviarAsync(HttpMethod.Post, "/oauth/signature_verify", tokenEntidade.PsvTokenToken, corpo);

        using JsonDocument doc = JsonDocument.Parse(resposta);
        // A missing, non-array or empty "signatures" value counts as not validated rather than as
        // an error.
        if (!doc.RootElement.TryGetProperty("signatures", out JsonElement assinaturas) ||
            assinaturas.ValueKind != JsonValueKind.Array ||
            assinaturas.GetArrayLength() == 0)
        {
            return false;
        }

        // Cada assinatura tem um campo signatureValidation: 1 = válida.
        foreach (JsonElement item in assinaturas.EnumerateArray())
        {
            // A single signature without the field, with a non-integer value or with any value
            // other than 1 makes the whole result false.
            if (!item.TryGetProperty("signatureValidation", out JsonElement validacaoEl) ||
                !validacaoEl.TryGetInt32(out int validacao) || validacao != 1)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Each stamp dimension falls back to its default on its own, so a configuration row with only
    /// a width still uses the default height and position.
    /// </summary>
    private async Task<(decimal Largura, decimal PosX, decimal PosY, decimal Altura)> ObterPosicaoCarimboAsync(int psvCod)
    {
        // Looks up the provider's configuration for certificate id 1, the same fixed id the
        // parameter lookups use.
        var cfg = await _certPsvRepository.ObterPorPsvCodECertIdAsync(psvCod, 1);

        // Posição/tamanho do carimbo de assinatura visível em cada página do PDF (em pontos, 1/72 de polegada).
        decimal largura = cfg?.CertPsvAssWidth ?? 155;
        decimal posX = cfg?.CertPsvAssPosXAss ?? 336; // ~12 cm a partir da esquerda
        decimal posY = cfg?.CertPsvAssPosYAss ?? 28;  // ~1 cm acima da base
        decimal altura = cfg?.CertPsvAssHeight ?? 77;
        return (largura, posX, posY, altura);
    }

    /// <summary>
    /// Shared sender for the signing and validation endpoints: it adds the bearer token and
    /// attaches a UTF-8 JSON body only when one is given, which is why the GET calls pass null.
    /// </summary>
    private async Task<string> EnviarAsync(HttpMethod metodo, string caminho, string accessToken, string? corpoJson)
    {
        string baseUrl = await ObterBaseUrlAsync();
        using var requisicao = new HttpRequestMessage(metodo, baseUrl + caminho);
        requisicao.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        if (corpoJson != null)
        {
            requisicao.Content = new StringContent(corpoJson, Encoding.UTF8, "application/json");
        }

        using var resposta = await _httpClient.SendAsync(requisicao);
        string conteudo = await resposta.Content.ReadAsStringAsync();

        // Failures here throw SmartErrorException using the service's exceptionMessage field, or
        // the numeric status when that field is absent; token-exchange failures instead use
        // warnings and error_description.
        if (!resposta.IsSuccessStatusCode)
        {
            throw new SmartErrorException(ObterCampoJson(conteudo, "exceptionMessage")
                ?? $"Falha na comunicação com o SafeWeb (status {(int)resposta.StatusCode}).");
        }

        return conteudo;
    }

    /// <summary>
    /// Every request resolves the base URL again from ini section OCUP, key SAFWEB_URL, and a blank
    /// value stops the call with a warning.
    /// </summary>
    private async Task<string> ObterBaseUrlAsync()
    {
        string baseUrl = await _ini.GetIni("OCUP", "SAFWEB_URL", "");
        if (string.IsNullOrWhiteSpace(baseUrl))
        {
            throw new SmartWarningException("URL do SafeWeb não configurada. Cadastre o parâmetro SAFWEB_URL (seção OCUP) na tabela ini.");
        }

        // Trailing slashes are removed because every caller appends a path that starts with '/',
        // so a configured value ending in '/' does not produce a double slash.
        return baseUrl.TrimEnd('/');
    }

    /// <summary>
    /// Resolves a parameter in two steps: certificate 1's config entries map the name, compared
    /// case-insensitively, to an id, and the provider's parameter rows are then searched by that
    /// id. An unknown name or a missing row yields an empty string, never null, and each call
    /// queries both repositories again.
    /// </summary>
    private async Task<string> ObterParametroAsync(int psvCod, string nomeParametro)
    {
        var cert = await _certRepository.ObterComParametrosAsync(1);
        var cfg = cert?.CertCfgs.FirstOrDefault(c => string.Equals(c.CertCfgParam, nomeParametro, StringComparison.OrdinalIgnoreCase));
        if (cfg == null)
        {
            return string.Empty;
        }

        var parametros = await _certParmRepository.ListarPorPsvECertAsync(psvCod, 1);
        return parametros.FirstOrDefault(p => p.CertParmParam == cfg.CertCfgId)?.CertParmValor ?? string.Empty;
    }

    /// <summary>
    /// Returns null instead of throwing when the body is not valid JSON, so callers can fall back
    /// to their generic message.
    /// </summary>
    private static string? ObterCampoJson(string json, string campo)
    {
        try
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            return doc.RootElement.TryGetProperty(campo, out JsonElement el) ? el.GetString() : null;
        }
        catch (JsonException)
        {
            return null;
        }
    }
}
