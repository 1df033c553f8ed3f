/*
 * Builds a JSON description of a failing request and records it, and decodes the caller's identity
 * from an encrypted "dados" claim. TratarErroMiddlewareAsync resolves services from the request
 * scope, reads the identity with ObterClaimViaHttpContext and describes the database connection.
 * It then serializes the request through SerializeHttpRequest and writes the result with
 * RegistrarErroDatabase, falling back to a local file log when any step throws. GetClaim is the
 * controller-side decoder: it decrypts the same payload into ClaimsSmart and also resolves the
 * logged-in sector, from the payload or from a header.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using Microsoft.IdentityModel.Tokens;
using Smart.Api.Constante;
using Smart.Api.Security;
using Smart.Business.Data;
using Smart.Business.Service;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Extensao;
using Smart.Database.Models;
using Smart.Database.Persistency;
using Smart.Database.Service;

namespace Smart.Api.Extensoes
{
    public static class ControllerBaseExtension
    {
        public static async Task TratarErroMiddlewareAsync(HttpContext context, string sistema, string message, string stackTrace)
        {
            // The outer try covers claim decoding and service resolution, so a failure there still
            // reaches the local file log with both the original and the new message and stack.
            try
            {
                // Claims are decoded first; if the identity or its "dados" payload is unusable,
                // nothing is sent to the database and control jumps to the outer catch.
                ClaimsSmart claim = ObterClaimViaHttpContext(context);
                var _infoBancoService = context.RequestServices.GetRequiredService<InfoBancoService>();
                var _memoryCache = context.RequestServices.GetRequiredService<IMemoryCache>();
                var _smartDbServiceContext = context.RequestServices.GetRequiredService<SmartDbServiceContext>();
                var _smartDbErrContext = context.RequestServices.GetRequiredService<SmartDbErrContext>();
                var _smartDbusuarioContext = context.RequestServices.GetRequiredService<SmartDbusuarioContext>();
                Cfg cfg = _smartDbusuarioContext.Cfgs.GetFirst();
                // Only environment, database type, Oracle version, database name, server and user
                // come from InfoBancoService; company name, CNPJ and Pixeonid come from the Cfg
                // row, and ids and flags are fixed values.
                ConexaoBanco conexaoBanco = new ConexaoBanco
                {
                    Ambiente = _infoBancoService._tipoAmbiente,
                    Tipobanco = _infoBancoService._tipoBanco,
                    Versaooracle = _infoBancoService._versaoOracle,
                    Ativo = "A",
                    Banco = _infoBancoService.GetDataBaseName(),
                    Servidor = _infoBancoService.GetServidorDataBase(),
                    Usuario = _infoBancoService.GetUsuarioDatabase(),
                    Cliente = new Cliente
                    {
                        Ativo = "A",
                        Id = 1,
                        Multiconexao = "N",
                        Nome = cfg.CfgEmp,
                        Site = $"{context.Request.Scheme}://{context.Request.Host}{context.Request.Path}{context.Request.QueryString}"
                    },                    
                    Clienteid = 1,
                    Id = 1,
                    Cnpj = cfg.CfgCgc,
                    Nome = cfg.CfgEmp,
                    Pixeonid = cfg.CfgPixeonid
                };
                // This JSON is the detail stored with the error, and it is reused in the fallback
                // file log.
                var result = await SerializeHttpRequest(context, conexaoBanco, claim, stackTrace); ;
                // The inner try keeps the serialized request when only the database write fails,
                // logging it locally with the write error.
                try
                {
                    RegistrarErroDatabase registrarErrorDatabase = new RegistrarErroDatabase(_memoryCache, _smartDbServiceContext, _smartDbErrContext);
                    registrarErrorDatabase.RegistrarErro(sistema, Informacoes.Versao, claim.Usuario, message, result);                    
                } catch (Exception ex)
                { Smart.Business.UTIL.RegistrarErroTxt.LogArquivoLocal(sistema +" - versão: "+ Informacoes.Versao, "Erro ao registrar no banco: " + ex.Message + " - " + message, result); }
               
            }
            catch (Exception ex)
            {
                Smart.Business.UTIL.RegistrarErroTxt.LogArquivoLocal(sistema + " - versão: " + Informacoes.Versao, "Erro ao tentar gravar: " + ex.Message + " Erro original: " + message, "Stack de erro ao tentar gravar: " + ex.StackTrace + " Stack de erro original: " + stackTrace);
            }
        }
        /// <summary>
        /// Takes "dados" from the bearer token in the Authorization header when one parses to
        /// claims, otherwise from the current identity's claims.
        /// </summary>
        private static ClaimsSmart ObterClaimViaHttpContext(HttpContext context)
        {
            var claimsIdentity = context.User.Identity as ClaimsIdentity;
            // If User.Identity is not a ClaimsIdentity this throws NullReferenceException, which
            // TratarErroMiddlewareAsync's outer catch handles.
            var claimsidentity = claimsIdentity!.Claims;
            Dictionary<string, string> claims = new Dictionary<string, string>();
            string dadoscript = String.Empty, extrarude = String.Empty;
            if (claimsidentity != null)
            {
                if (context != null && context.Request.Headers.TryGetValue("Authorization", out StringValues header))
                {
                    var jwt = header.ToString();
                    if (jwt.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                    {
                        extrarude = jwt.Substring("Bearer ".Length).Trim();
                        var handler = new JwtSecurityTokenHandler();
                        var token = handler.ReadJwtToken(extrarude);
                        // ReadJwtToken only parses the token; when a claim type repeats, GroupBy
                        // keeps its first value.
                        claims = token.Claims.GroupBy(c => c.Type).ToDictionary(g => g.Key, g => g.First().Value);
                    }
                }
                // An empty dictionary means no bearer token was read, so the identity's claim is
                // used; a token whose claims lack "dados" makes the indexer throw
                // KeyNotFoundException.
                if (claims.Count() == 0)
                {
                    dadoscript = claimsidentity.FirstOrDefault(c => c.Type == "dados")?.Value;
                } else
                {
                    dadoscript = claims["dados"];
                }  
                
            }
            // The decrypted text must be a JSON object of strings with "environment", "usr",
            // "unidade" and "usr_senha"; a missing key throws KeyNotFoundException.
            dadoscript = UtilFormatarDados.Decrypt(dadoscript);
            // Desserializar JSON para Dictionary<string, string>
            var dadosclaims = JsonSerializer.Deserialize<Dictionary<string, string>>(dadoscript);

            return new ClaimsSmart
            {
                Ambiente = dadosclaims["environment"],
                Usuario = dadosclaims["usr"],
                Unidade = dadosclaims["unidade"],
                Senha = UtilFormatarDados.Encrypt(dadosclaims["usr_senha"])
            };
        }
        /// <summary>
        /// Reads the request body without consuming it and combines it with request, connection,
        /// claim and stack data into indented JSON.
        /// </summary>
        private static async Task<string> SerializeHttpRequest(HttpContext context, ConexaoBanco conexaoBanco, ClaimsSmart claim, string stack)
        {
            string body = string.Empty;
            // EnableBuffering lets the body be read here and rewound, so later readers still see
            // it from the start.
            context.Request.EnableBuffering();
            // A null ContentLength, as with chunked bodies, makes the lifted comparison false, so
            // the body stays empty.
            if (context.Request.ContentLength > 0 && context.Request.Body.CanRead)
            {
                // leaveOpen is true so disposing the reader does not close the request stream, and
                // -1 keeps the default buffer size.
                using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8, true, -1, true))
                {
                    body = await reader.ReadToEndAsync();
                    context.Request.Body.Position = 0;
                }
            }

            // The Authorization header is left out of Headers, and the claim projection carries no
            // password.
            var payload = new
            {
                Path = context.Request.Path.ToString(),
                Query = context.Request.Query.ToDictionary(k => k.Key, v => v.Value.ToString()),
                Headers = context.Request.Headers.Where(h => !string.Equals(h.Key, "Authorization", StringComparison.OrdinalIgnoreCase)).ToDictionary(k => k.Key, v => v.Value.ToString()),
                Body = body,
                QueryString = context.Request.QueryString,
                Url = $"{context.Request.Scheme}://{context.Request.Host}{context.Request.Path}{context.Request.QueryString}",
                Conexaobanco = conexaoBanco,
                Claim = new { claim.Ambiente, claim.Usuario, claim.Unidade },
                StackTrace = stack
            };

            return JsonSerializer.Serialize(payload, new JsonSerializerOptions { WriteIndented = true });
        }
        /// <summary>
        /// Returns the current identity; at runtime this is null if User.Identity is not a
        /// ClaimsIdentity, since the null-forgiving operator changes nothing.
        /// </summary>
        public static ClaimsIdentity GetClaimsIdentity(ControllerBase controller)
        {
            var endpoint = controller.HttpContext.GetEndpoint();

            var claimsIdentity = controller.HttpContext.User.Identity as ClaimsIdentity;

            return claimsIdentity!;
        }
        /// <summary>
        /// Decodes the "dados" payload into ClaimsSmart, trying the identity's claim first and the
        /// raw bearer token second, then fills Setor.
        /// </summary>
        public static ClaimsSmart GetClaim(ControllerBase controller)
        {
            var endpoint = controller.HttpContext.GetEndpoint();

            var claimsIdentity = controller.HttpContext.User.Identity as ClaimsIdentity;

            var claims = claimsIdentity!.Claims;
            var claimsSmart = new ClaimsSmart();
            string dadoscript = claims.FirstOrDefault(c => c.Type == "dados")?.Value;
            // If decrypting the identity's value throws, the value is read again from the
            // Authorization header's token and decrypted; a second failure propagates to the
            // caller.
            try
            {
                dadoscript = UtilFormatarDados.Decrypt(dadoscript);
            }
            catch (Exception)
            {
                var authHeader = controller.HttpContext.Request.Headers["Authorization"].ToString();
                // The prefix check here is case-sensitive, and 7 is the length of "Bearer ";
                // without the prefix the whole header is parsed as the token.
                var token = authHeader.StartsWith("Bearer ") ? authHeader.Substring(7) : authHeader;
                var handlerj = new JwtSecurityTokenHandler();
                var tokenj = handlerj.ReadJwtToken(token);
                var claimj = tokenj.Claims.FirstOrDefault(c => c.Type == "dados");
                dadoscript = claimj!.Value;
                dadoscript = UtilFormatarDados.Decrypt(dadoscript);
            }
            
            // Desserializar JSON para Dictionary<string, string>
            var dadosclaims = JsonSerializer.Deserialize<Dictionary<string, string>>(dadoscript);

            claimsSmart.Ambiente = dadosclaims["environment"];
            claimsSmart.Usuario = dadosclaims["usr"];
            claimsSmart.Unidade = dadosclaims["unidade"];
            // The password is stored as it appears in the decrypted payload, whereas
            // ObterClaimViaHttpContext passes it through Encrypt.
            claimsSmart.Senha = dadosclaims["usr_senha"];
            // "999" stands for no sector in the payload: a payload without "SetorLogado" yields
            // "999", and then a non-empty "setorLogado" header is decrypted and used instead.
            claimsSmart.Setor = dadosclaims.TryGetValue("SetorLogado", out var setorLogado) ? setorLogado : "999";
            // A payload whose SetorLogado is literally "999" also falls through to the header.
            if(claimsSmart.Setor == "999")
            {
                var setorLogadosr = controller.HttpContext.Request.Headers["setorLogado"].ToString();
                if(!setorLogadosr.IsNullOrEmpty())
                {
                    claimsSmart.Setor = UtilFormatarDados.Decrypt(setorLogadosr);
                }                    
            }
            return claimsSmart;
        }
    }
}
