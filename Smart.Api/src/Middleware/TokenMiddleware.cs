/*
 * Guards every routed request. Unless it is a metrics route, the request must carry a recent
 * timestamp signed with HMAC-SHA256. The version endpoint and metrics routes then pass straight
 * on. Other requests need an encrypted "dados" claim with environment, user and unit, and the user
 * must hold one of the access functions in the endpoint's FuncaoDeAcesso metadata. Passing
 * requests get the logged-in sector written into "dados"; each rejection is a 401 with a short
 * numbered message.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Smart.Api.Annotation;
using Smart.Database;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Smart.Api.Middleware
{
    public class TokenMiddleware
    {
        private readonly RequestDelegate _next;
        /// <summary>
        /// Read once per process from an environment variable; if it is unset the key is empty, and
        /// every request that needs header validation is rejected with [1].
        /// </summary>
        private static readonly string _secretKey = Environment.GetEnvironmentVariable("GATEWAY_SECRET_KEY") ?? string.Empty;
        private readonly ILogger<TokenMiddleware> _logger;
        /// <summary>
        /// Used by ValidarAcesso to open a new scope for each check and resolve
        /// DataBaseFuncaoAcesso inside it.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public TokenMiddleware(
            RequestDelegate next,
            ILogger<TokenMiddleware> logger,
            IServiceProvider serviceProvider)
        {
            _next = next;
            _logger = logger;
            _serviceProvider = serviceProvider;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            var endpoint = context.GetEndpoint();
            // A request with no selected endpoint is rejected with [6] before any other check.
            if (endpoint == null)
            {
                await WriteUnauthorized(context, "Dados inválidos na comunicação[6]."); //401  
                return;
            }

            // Valida headers somente quando não for rota de métricas
            if (ShouldValidateHeaders(endpoint) && !await ValidateSecurityHeadersAsync(context))
                return;

            // Bypass is checked after header validation, so the version endpoint still needs valid
            // security headers, while metrics routes skip both.
            if (IsEndpointBypass(endpoint, context))
            {
                await _next(context);
                return;
            }

            var accessPolicy = GetControleAcesso(endpoint);
            var identity = context.User.Identity as ClaimsIdentity;

            if (!TryExtractClaims(identity, out var ambiente, out var usr, out var unidade))
            {
                await WriteUnauthorized(context, "Dados inválidos na comunicação[4]."); //401 
                return;
            }

            if (!ValidarAcesso(usr, accessPolicy))
            {
                await WriteUnauthorized(context, $"Acesso bloqueado. Necessário configurar permissões. Função: {accessPolicy.ControleAcesso}."); //401 
                return;
            }

            // Runs only after every check has passed, so a rejected request keeps its original
            // claim.
            AtualizarSetorNoClaim(identity, context);

            context.Request.EnableBuffering();
            await _next(context);
        }

        private static Task WriteUnauthorized(HttpContext context, string message)
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return context.Response.WriteAsync(message);
        }

        /// <summary>
        /// Matches on the endpoint's display name, so any endpoint whose name contains "/metrics"
        /// counts as a metrics route.
        /// </summary>
        private static bool ShouldValidateHeaders(Endpoint endpoint) =>
            !endpoint.DisplayName.Contains("/metrics");

        private static async Task<bool> ValidateSecurityHeadersAsync(HttpContext context)
        {
            if (string.IsNullOrEmpty(_secretKey) ||
                !context.Request.Headers.TryGetValue("X-Security-Timestamp", out var timestampHeader) ||
                !context.Request.Headers.TryGetValue("X-Security-Signature", out var signatureHeader))
            {
                await WriteUnauthorized(context, "Dados inválidos na comunicação[1]."); //401  
                return false;
            }

            var timestampString = timestampHeader.ToString();

            // The timestamp is parsed with the current culture and read as UTC when it has no
            // offset. A stamp 3 minutes old fails with [2]; a future stamp gives a negative age
            // and passes.
            if (!DateTime.TryParse(timestampString, null,
                System.Globalization.DateTimeStyles.AdjustToUniversal |
                System.Globalization.DateTimeStyles.AssumeUniversal,
                out var timestamp) ||
                (DateTime.UtcNow - timestamp).TotalMinutes > 2)
            {
                await WriteUnauthorized(context, "Dados inválidos na comunicação[2]."); //401  
                return false;
            }

            // The expected signature is base64 of an HMAC-SHA256, keyed by the secret, over
            // "timestamp:secret" built from the exact header text. The signature header must equal
            // it exactly, including case.
            var valorParaAssinar = $"{timestampString}:{_secretKey}";

            using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_secretKey));
            var valorParaAssinarByte = Encoding.UTF8.GetBytes(valorParaAssinar);
            var expectedSignature = Convert.ToBase64String(hmac.ComputeHash(valorParaAssinarByte));

            if (!signatureHeader.ToString().Equals(expectedSignature))
            {
                await WriteUnauthorized(context, "Dados inválidos na comunicação[3]."); //401  
                return false;
            }

            return true;
        }

        private static bool IsEndpointBypass(Endpoint endpoint, HttpContext context)
        {
            // Bypassed routes enable buffering here because they return before the EnableBuffering
            // call at the end of InvokeAsync.
            var bypass = endpoint.DisplayName.Contains("Smart.Api.Controllers.VersaoController.Index") ||
                         endpoint.DisplayName.Contains("/metrics");

            if (bypass)
                context.Request.EnableBuffering();

            return bypass;
        }

        private static FuncaoDeAcesso GetControleAcesso(Endpoint endpoint)
        {
            // Without FuncaoDeAcesso metadata an empty policy is used, so ValidarAcesso checks one
            // empty function name.
            return endpoint.Metadata
                   .OfType<FuncaoDeAcesso>()
                   .FirstOrDefault() ?? new FuncaoDeAcesso("");
        }

        private static bool TryExtractClaims(
        ClaimsIdentity identity,
        out string ambiente,
        out string usr,
        out string unidade)
        {
            ambiente = usr = unidade = string.Empty;

            if (identity == null)
                return false;

            // Only the first "dados" claim is read, and a missing or empty one fails the request
            // with [4].
            var dadosEncrypted = identity.Claims.FirstOrDefault(c => c.Type == "dados")?.Value;

            // decodifica e desserializzar os dados
            if (string.IsNullOrEmpty(dadosEncrypted))
                return false;

            dadosEncrypted = UtilFormatarDados.Decrypt(dadosEncrypted);

            // A missing environment, usr or unidade key throws KeyNotFoundException, which is not
            // caught here, while empty values just return false.
            var claimsComplete = JsonSerializer.Deserialize<Dictionary<string, string>>(dadosEncrypted);

            ambiente = claimsComplete["environment"];
            usr = claimsComplete["usr"];
            unidade = claimsComplete["unidade"];

            return !string.IsNullOrEmpty(ambiente) &&
                   !string.IsNullOrEmpty(usr) &&
                   !string.IsNullOrEmpty(unidade);
        }

        /// <summary>
        /// Rebuilds "dados" with a SetorLogado entry taken from the decrypted setorLogado header.
        /// Header names are case-insensitive, so this is the same header RequestContextMiddleware
        /// reads. When the header is absent, "999" is encrypted and then decrypted, so both paths
        /// go through Decrypt.
        /// </summary>
        private static void AtualizarSetorNoClaim(ClaimsIdentity identity, HttpContext context)
        {
            var dadosClaim = identity.Claims.FirstOrDefault(c => c.Type == "dados");

            if (dadosClaim == null)
                return;

            // decodifica e desserializa os dados
            var dadosEncrypted = UtilFormatarDados.Decrypt(dadosClaim.Value);

            var dadosDictionary = JsonSerializer.Deserialize<Dictionary<string, string>>(dadosEncrypted);

            // pega o novo valor
            var setorEncrypted = context.Request.Headers.TryGetValue("setorLogado", out var header)
                ? Uri.UnescapeDataString(header)
                : UtilFormatarDados.Encrypt("999");

            var setorLogado = UtilFormatarDados.Decrypt(setorEncrypted);

            dadosDictionary["SetorLogado"] = setorLogado;
            var novoJson = JsonSerializer.Serialize(dadosDictionary);
            var novoDados = UtilFormatarDados.Encrypt(novoJson);

            // recria o claim
            identity.RemoveClaim(dadosClaim);
            // Later readers of the "dados" claim on this request's identity see the added
            // SetorLogado entry.
            identity.AddClaim(new Claim("dados", novoDados));
        }

        /// <summary>
        /// Splits the policy on ';' and grants access as soon as any one function passes, so "A;B"
        /// succeeds if the user has B. Any exception, including a failed service resolution, is
        /// logged and counts as denied.
        /// </summary>
        private bool ValidarAcesso(string usr_login, FuncaoDeAcesso validarControleAcesso)
        {
            try
            {
                using var scope = _serviceProvider.CreateScope();
                var dbMigrationService = scope.ServiceProvider.GetRequiredService<DataBaseFuncaoAcesso>();

                var controles = validarControleAcesso.ControleAcesso.Split(";");
                foreach (var controle in controles)
                {
                    bool x = dbMigrationService.ValidarFuncaoAcesso(usr_login, controle);
                    if (x)
                        return true;
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Erro interno. Um problema inesperado ocorreu, consulte os logs.");
            }

            return false;
        }
    }
}
