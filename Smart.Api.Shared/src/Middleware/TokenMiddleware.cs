/*
 * Guards each routed request before the endpoint runs. When the gateway flag is "S", it first
 * checks a timestamp and an HMAC signature sent in headers. A few endpoints then skip every
 * further check. Otherwise it reads environment, usr and unidade from the dados claim, asks
 * DataBaseFuncaoAcesso whether the user holds one of the endpoint's access functions, and rewrites
 * the dados claim with the logged sector. Each rejection writes 401, and the bracketed number in
 * its message tells which check failed.
 */
using Microsoft.AspNetCore.Http;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using Smart.Infrastructure;
using Smart.Util;
using Smart.Api.Shared.Annotation;

namespace Smart.Api.Shared.Middleware;

public class TokenMiddleware
{
    /// <summary>
    /// Read once, when the type is first used; if the variable is unset, every header check fails
    /// with code [1].
    /// </summary>
    private static readonly string _secretKey = Environment.GetEnvironmentVariable("GATEWAY_SECRET_KEY") ?? string.Empty;
    private readonly RequestDelegate _next;
    private readonly ILogger<TokenMiddleware> _logger;
    private readonly IServiceProvider _serviceProvider;
    private readonly InfoBancoService _infoBancoService;

    /// <summary>
    /// Conventional middleware is built once for the application, so ValidarAcesso resolves scoped
    /// services in a scope of its own on each call.
    /// </summary>
    public TokenMiddleware(RequestDelegate next, ILogger<TokenMiddleware> logger, IServiceProvider serviceProvider, InfoBancoService infoBancoService)
    {
        _next = next;
        _logger = logger;
        _serviceProvider = serviceProvider;
        _infoBancoService = infoBancoService;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        var endpoint = context.GetEndpoint();
        if (endpoint is null)
        {
            await WriteUnauthorized(context, "Dados inválidos na comunicação[6].");
            return;
        }

        // The comparison is exact and case-sensitive; any other value skips header validation
        // entirely.
        if (_infoBancoService._usaGateway.Equals("S"))
        {
            bool validarHeaders = ShouldValidateHeaders(endpoint);
            if (validarHeaders && !await ValidateSecurityHeadersAsync(context))
                return;
        }
        

        // Bypass is tested after header validation, so the version and webhook endpoints still
        // need valid security headers when the gateway flag is on.
        if (IsEndpointBypass(endpoint, context))
        {
            await _next(context!);
            return;
        }

        var funcaoAcesso = GetControleAcesso(endpoint);
        var identity = context!.User.Identity as ClaimsIdentity;

        if (!TryExtractClaims(identity, out string ambiente, out string usr, out string unidade))
        {
            await WriteUnauthorized(context, "Dados inválidos na comunicação[4].");
            return;
        }

        if (!ValidarAcesso(usr, funcaoAcesso))
        {
            await WriteUnauthorized(context, $"Acesso bloqueado. Necessário configurar permissões. Função: {funcaoAcesso.ControleAcesso}.");
            return;
        }

        // Runs only after access is granted, so later components read a dados claim that also
        // carries SetorLogado.
        AtualizarSetorNoClaim(identity!, context);

        context.Request.EnableBuffering();

        await _next(context!);
    }

    private static Task WriteUnauthorized(HttpContext context, string message)
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return context.Response.WriteAsync(message);
    }

    private static bool ShouldValidateHeaders(Endpoint endpoint)
    {
        // Matches on a substring of the display name, so any endpoint whose name contains /metrics
        // skips the header check.
        return !endpoint.DisplayName!.Contains("/metrics");
    }

    private static async Task<bool> ValidateSecurityHeadersAsync(HttpContext context)
    {
        if (string.IsNullOrEmpty(_secretKey) ||
            !context.Request.Headers.TryGetValue("X-Security-Timestamp", out var timestampHeader) ||
            !context.Request.Headers.TryGetValue("X-Security-Signature", out var signatureHeader))
        {
            await WriteUnauthorized(context, "Dados inválidos na comunicação[1].");
            return false;
        }

        string timestampValue = timestampHeader.ToString();
        // A timestamp without a zone is read as UTC; a parse failure or an age of more than two
        // minutes gives code [2].
        if (!DateTime.TryParse(timestampValue, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out DateTime timestamp) ||
            (DateTime.UtcNow - timestamp).TotalMinutes > 2)
        {
            await WriteUnauthorized(context, "Dados inválidos na comunicação[2].");
            return false;
        }

        // The expected signature is Base64 of HMAC-SHA256, keyed with the secret, over
        // "timestamp:secret" using the header text exactly as sent; for a timestamp T it hashes
        // "T:key". The header must match it character for character.
        string stringToHash = $"{timestampValue}:{_secretKey}";
        using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_secretKey));
        string expectedSignature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToHash)));
        if (!signatureHeader.ToString().Equals(expectedSignature))
        {
            await WriteUnauthorized(context, "Dados inválidos na comunicação[3].");
            return false;
        }

        return true;
    }

    private static bool IsEndpointBypass(Endpoint endpoint, HttpContext context)
    {
        // The version, Daai webhook and metrics endpoints skip the claim and permission checks;
        // buffering is enabled here because the normal path that enables it is skipped.
        if (endpoint.DisplayName!.Contains("Smart.Api.Controllers.VersaoController.Index") || endpoint.DisplayName!.Contains("Smart.Api.Controllers.WebhookController.ReceberWebhookDaai") || endpoint.DisplayName!.Contains("/metrics"))
        {
            context.Request.EnableBuffering();
            return true;
        }
        return false;
    }

    private static FuncaoDeAcesso GetControleAcesso(Endpoint endpoint)
    {
        // Without FuncaoDeAcesso metadata the required function is an empty string, which
        // ValidarAcesso still checks as a single entry.
        return endpoint.Metadata.OfType<FuncaoDeAcesso>().FirstOrDefault() ?? new FuncaoDeAcesso("");
    }

    private static bool TryExtractClaims(ClaimsIdentity? identity, out string ambiente, out string usr, out string unidade)
    {
        ambiente = usr = unidade = string.Empty;
        if (identity == null) return false;

        var dadosBase64 = identity.Claims.FirstOrDefault(c => c.Type == "dados")?.Value;
        if (string.IsNullOrEmpty(dadosBase64)) return false;

        dadosBase64 = UtilFormatarDados.Decrypt(dadosBase64);

        Dictionary<string, string>? dados = JsonSerializer.Deserialize<Dictionary<string, string>>(dadosBase64);

        // The indexer throws KeyNotFoundException when a key is absent, so only keys that are
        // present but empty return false.
        ambiente = dados!["environment"];
        usr = dados!["usr"];
        unidade = dados!["unidade"];

        return !string.IsNullOrEmpty(ambiente) && !string.IsNullOrEmpty(usr) && !string.IsNullOrEmpty(unidade);
    }

    private static void AtualizarSetorNoClaim(ClaimsIdentity identity, HttpContext context)
    {
        var claimDados = identity.Claims.FirstOrDefault(c => c.Type == "dados");
        if (claimDados == null) return;

        var dados = JsonSerializer.Deserialize<Dictionary<string, string>>(
            UtilFormatarDados.Decrypt(claimDados.Value))!;

        // The header value is URL-unescaped and then decrypted; without the header, "999" is
        // encrypted and immediately decrypted, so both cases take the same path.
        string setorLogado = context.Request.Headers.TryGetValue("setorLogado", out var setor)
            ? Uri.UnescapeDataString(setor!)
            : UtilFormatarDados.Encrypt("999");
        setorLogado = UtilFormatarDados.Decrypt(setorLogado);

        dados["SetorLogado"] = setorLogado;

        var novoDadosBase64 = UtilFormatarDados.Encrypt(JsonSerializer.Serialize(dados!));

        // The claim is replaced rather than edited because a Claim's value cannot be changed after
        // it is created.
        identity.RemoveClaim(claimDados);
        identity.AddClaim(new Claim("dados", novoDadosBase64));
    }

    private bool ValidarAcesso(string usr_login, FuncaoDeAcesso validarControleAcesso)
    {
        try
        {
            using var scope = _serviceProvider.CreateScope();
            var dataBaseFuncaoAcesso = scope.ServiceProvider.GetRequiredService<DataBaseFuncaoAcesso>();

            // Several functions can be separated by semicolons, and the user needs any one of
            // them: "A;B" passes if only B validates.
            var controlesAcesso = validarControleAcesso.ControleAcesso.Split(";");

            foreach (var controleAcesso in controlesAcesso)
            {
                if (dataBaseFuncaoAcesso.ValidarFuncaoAcesso(usr_login, controleAcesso))
                    return true;
            }
        }
        catch (Exception ex)
        {
            // Any exception during the check is logged and treated as access denied.
            _logger.LogError(ex, "Erro interno. Um problema inesperado ocorreu, consulte os logs.");
        }

        return false;
    }
}
