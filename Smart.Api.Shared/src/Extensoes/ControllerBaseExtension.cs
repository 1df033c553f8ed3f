/*
 * Records a request error and rebuilds the caller's claim data from the "dados" claim.
 * TratarErroMiddlewareAsync resolves its services from the request scope and reads the claims
 * through ObterClaimViaHttpContext. It then describes the server context in a ConexaoBanco,
 * serializes the request with SerializeHttpRequest, and hands everything to RegistrarErroDatabase.
 * If the database write or any earlier step throws, RegistrarErroTxt writes the error to a local
 * file instead. GetClaim and GetClaimsIdentity give controllers the same "dados" data, passed
 * through UtilFormatarDados.Decrypt and parsed as a JSON string dictionary.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Smart.Application.Constantes;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using Smart.Infrastructure;
using Smart.Infrastructure.Extensao;
using Smart.Infrastructure.Persistence.Context;
using Smart.Util;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.Json;

namespace Smart.Api.Shared.Extensoes
{
    public static class ControllerBaseExtension
    {
        /// <summary>
        /// Metodo que trata os erros de middleware personalizado e insere no banco
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sistema"></param>
        /// <param name="message"></param>
        /// <param name="stackTrace"></param>
        /// <returns></returns>
        public static async Task TratarErroMiddlewareAsync(this HttpContext context, string sistema, string message, string stackTrace)
        {
            // The two nested try blocks keep a failure while logging from escaping the error
            // handler. The outer catch records both the logging exception and the original message
            // and stack.
            try
            {
                // Claims are read first; if they cannot be read, control goes straight to the
                // outer catch and no database write is tried.
                var _claim = ObterClaimViaHttpContext(context);

                // Every service comes from context.RequestServices, so the current request scope's
                // instances are used. GetRequiredService throws for an unregistered service, which
                // also ends in the outer catch.
                var _infoBancoService = context.RequestServices.GetRequiredService<InfoBancoService>();
                var _cache = context.RequestServices.GetRequiredService<IMemoryCache>();
                var _SmartDbContext = context.RequestServices.GetRequiredService<SmartDbServiceContext>();
                var _SmartErroDbContext = context.RequestServices.GetRequiredService<SmartDbErrContext>();
                var _cacheUsuario = context.RequestServices.GetRequiredService<SmartDbusuarioContext>();
                var _fusoHorario = context.RequestServices.GetRequiredService<FusoHorario>();
                var _contadorTabela = context.RequestServices.GetRequiredService<ContadorTabela>();
                var _registrarErroDatabaseRepository = context.RequestServices.GetRequiredService<IRegistrarErroDatabaseRepository>();
                var _unitOfWork = context.RequestServices.GetRequiredService<IUnitOfWork>();

                // Only the first Cfgs record supplies the company name, CNPJ and Pixeonid shown in
                // the log.
                var cfg = _cacheUsuario.Cfgs.GetFirst();

                ConexaoBanco conexaoBanco = new ConexaoBanco()
                {
                    Ambiente = _infoBancoService._tipoAmbiente,
                    Tipobanco = _infoBancoService._tipoBanco,
                    Versaooracle = _infoBancoService._versaoOracle,
                    Ativo = "A",
                    Banco = _infoBancoService.GetDataBaseName(),
                    Servidor = _infoBancoService.GetServidorDataBase(),
                    Usuario = _infoBancoService.GetUsuarioDatabase(),
                    Cliente = new Cliente()
                    {
                        Ativo = "A",
                        Id = 1,
                        Multiconexao = "N",
                        Nome = cfg.CfgEmp,
                        Site = $"{context.Request.Scheme}://{context.Request.Host}{context.Request.Path}{context.Request.QueryString}",
                    },
                    Clienteid = 1,
                    Id = 1,
                    Cnpj = cfg.CfgCgc,
                    Nome = cfg.CfgEmp,
                    Pixeonid = cfg.CfgPixeonid,
                };
                // The same JSON goes to the database and, on failure, to the local file, so both
                // records carry identical request details.
                var stringjson = await SerializeHttpRequest(context, conexaoBanco, _claim, stackTrace);

                //registrando o erro no banco
                try
                {
                    // The user recorded with the error is the "usr" value taken from the claims.
                    await new RegistrarErroDatabase(_fusoHorario, _contadorTabela, _registrarErroDatabaseRepository, _unitOfWork).RegistrarErro(sistema, Informacoes.Versao, _claim.Usuario, message, stringjson);
                }
                catch (Exception e)
                {
                    // Only the database write failed here, so its message is logged together with
                    // the original error message.
                    RegistrarErroTxt.LogArquivoLocal($"{sistema} - versão: {Informacoes.Versao}", $"Erro ao registrar no banco: " + e.Message + " - " + message, stringjson);
                }
            }
            catch (Exception ex)
            {
                RegistrarErroTxt.LogArquivoLocal($"{sistema} - versão: {Informacoes.Versao}", "Erro ao tentar gravar: " + ex.Message + " Erro original: " + message, "Stack de erro ao tentar gravar: " + ex.StackTrace + " Stack de erro original: " + stackTrace);
            }

        }

        /// <summary>
        /// metodo que tras a claim da requisição via httpContext
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private static ClaimsSmart ObterClaimViaHttpContext(HttpContext context)
        {

            // Claims of the authenticated identity; they are used only when the Bearer token
            // yields no claims.
            IEnumerable<Claim>? claims = (context?.User.Identity as ClaimsIdentity).Claims;

            Dictionary<string, string> claimsDictionary = new();
            string json = string.Empty;
            string token = string.Empty;

            if (claims != null)
            {
                // A "Bearer " prefix, matched case-insensitively, is required before the token is
                // parsed; ReadJwtToken only parses the token and does not validate its signature.
                if (context != null && context.Request.Headers.TryGetValue("Authorization", out var authorizationHeader))
                {
                    var authorizationValue = authorizationHeader.ToString();
                    if (authorizationValue.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                    {
                        token = authorizationValue.Substring("Bearer ".Length).Trim();
                        JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
                        var jwtToken = handler.ReadJwtToken(token);

                        // GroupBy keeps the first value for each claim type, so repeated claim
                        // types don't make ToDictionary throw on a duplicate key.
                        claimsDictionary = jwtToken.Claims.GroupBy(c => c.Type).ToDictionary(g => g.Key, g => g.First().Value);
                    }
                }

                // An empty dictionary means no Bearer token was found, so the "dados" claim is
                // taken from the identity instead.
                if (claimsDictionary.Count() == 0)
                {
                    json = claims?.FirstOrDefault(c => c.Type == "dados")?.Value;
                }
                else
                {
                    json = claimsDictionary["dados"];

                }

            }

            // The decrypted text must be a JSON object of strings; "environment", "usr" and
            // "unidade" are read with the indexer, which throws KeyNotFoundException when a key is
            // absent.
            json = UtilFormatarDados.Decrypt(json);
            var claimsSmart = JsonSerializer.Deserialize<Dictionary<string, string>>(json);

            // Senha is set to "***" so the password never reaches the error log. Host is the host
            // name without the port.
            ClaimsSmart claimReturn = new ClaimsSmart()
            {
                Ambiente = claimsSmart["environment"],
                Usuario = claimsSmart["usr"],
                Unidade = claimsSmart["unidade"],
                Senha = "***",
                Host = context.Request.Host.Host
            };

            // Verifica se a chave 'grsesid' existe no dicionário
            if (claimsSmart.TryGetValue("grsesid", out var grsesid))
            {
                claimReturn.GrSesId = grsesid;
            }



            // Setor comes from the SetorLogado claim when present; otherwise from the setorLogado
            // header, which is URL-unescaped and then decrypted. Any exception from the header
            // path leaves Setor unset.
            if (claimsSmart.TryGetValue("SetorLogado", out var setor))
            {
                claimReturn.Setor = setor;
            }
            else
            {
                try
                {
                    if (context.Request.Headers.TryGetValue("setorLogado", out var setorLogado))
                    {
                        claimReturn.Setor = UtilFormatarDados.Decrypt(Uri.UnescapeDataString(setorLogado));
                    }
                }
                catch (Exception)
                {
                }
            }

            return claimReturn;
        }


        /// <summary>
        /// Método que serializa os dados da Request que gerou o erro
        /// </summary>
        /// <param name="context"></param>
        /// <param name="conexaoBanco"></param>
        /// <param name="claim"></param>
        /// <returns></returns>
        private static async Task<string> SerializeHttpRequest(HttpContext context, ConexaoBanco conexaoBanco, ClaimsSmart claim, string stack)
        {
            string body = string.Empty;
            // EnableBuffering makes the body seekable, so it can be rewound and read again after
            // earlier middleware has consumed it.
            context.Request.EnableBuffering();
            // A missing ContentLength, as with chunked requests, makes the comparison false, so
            // the body stays empty.
            if (context.Request.ContentLength > 0 && context.Request.Body.CanRead)
            {
                context.Request.Body.Position = 0;
                // leaveOpen keeps the request stream usable after the reader is disposed;
                // bufferSize -1 selects the default buffer size.
                using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8,
        detectEncodingFromByteOrderMarks: false,
        bufferSize: -1,
        leaveOpen: true))
                {
                    body = await reader.ReadToEndAsync();
                    // Rewinding the stream again lets later readers of the request see the full
                    // body.
                    context.Request.Body.Position = 0;
                }
            }

            // The Authorization header value is replaced with "***". A header with several values
            // becomes one comma-joined string through StringValues.ToString.
            return JsonSerializer.Serialize(new
            {
                Url = context.Request.Path.ToString(),
                query = context.Request.Query.ToDictionary(k => k.Key, v => v.Value.ToString()),
                headers = context.Request.Headers.ToDictionary(k => k.Key, v => string.Equals(v.Key, "Authorization", StringComparison.OrdinalIgnoreCase) ? "***" : v.Value.ToString()),
                body,
                fullUrl = context.Request.QueryString,
                appPathUrl = $"{context.Request.Scheme}://{context.Request.Host}{context.Request.Path}{context.Request.QueryString}",
                banco = conexaoBanco,
                smartInfo = claim,
                StackErro = stack,
                MethodUrl = context.Request.Method.ToString()
            }, new JsonSerializerOptions { WriteIndented = true });
        }

        /// <summary>
        /// Returns null when the user's identity is not a ClaimsIdentity.
        /// </summary>
        public static ClaimsIdentity? GetClaimsIdentity(ControllerBase controller)
        {

            var endpoint = controller.HttpContext.GetEndpoint();

            return controller.HttpContext.User.Identity as ClaimsIdentity;
        }



        /// <summary>
        /// Tries the identity's "dados" claim first. If decrypting it throws, the same claim is
        /// read from the raw Authorization token and decrypted instead.
        /// </summary>
        public static ClaimsSmart GetClaim(ControllerBase controller)
        {
            var endpoint = controller.HttpContext.GetEndpoint();
            IEnumerable<Claim>? claims = (controller.HttpContext.User.Identity as ClaimsIdentity).Claims;


            var claimsSmart = new ClaimsSmart { Host = controller.HttpContext.Request.Host.Host };

            var json = claims?.FirstOrDefault(c => c.Type == "dados")?.Value;
            try
            {

                json = UtilFormatarDados.Decrypt(json);
            }
            catch (Exception)
            {
                string authorizationHeader = controller.HttpContext.Request.Headers["Authorization"].ToString();
                // Unlike ObterClaimViaHttpContext, the prefix check here is case-sensitive, and a
                // header without the prefix is parsed as the token itself.
                bool temPrefixoBearer = authorizationHeader.StartsWith("Bearer ");

                // Substring(7) drops the seven characters of "Bearer ".
                string somenteOToken = temPrefixoBearer ? authorizationHeader.Substring(7) : authorizationHeader;
                var handler = new JwtSecurityTokenHandler();
                var jwtToken = handler.ReadJwtToken(somenteOToken);
                json = jwtToken.Claims.FirstOrDefault(c => c.Type == "dados").Value;
                json = UtilFormatarDados.Decrypt(json);

            }

            var claimsSmartTmp = JsonSerializer.Deserialize<Dictionary<string, string>>(json);

            claimsSmart.Ambiente = claimsSmartTmp["environment"];
            claimsSmart.Usuario = claimsSmartTmp["usr"];
            claimsSmart.Unidade = claimsSmartTmp["unidade"];
            // Unlike the middleware path, Senha here receives the "usr_senha" value rather than a
            // mask.
            claimsSmart.Senha = claimsSmartTmp["usr_senha"];
            // "999" marks a missing SetorLogado claim. In that case a non-empty setorLogado header
            // is decrypted directly, without URL-unescaping, and replaces it.
            claimsSmart.Setor = claimsSmartTmp.TryGetValue("SetorLogado", out var setor) ? setor : "999";
            if (claimsSmart.Setor == "999")
            {
                var setorLogado = controller.HttpContext.Request.Headers["setorLogado"].ToString();
                if (!string.IsNullOrEmpty(setorLogado))
                    claimsSmart.Setor = UtilFormatarDados.Decrypt(setorLogado);

            }

            return claimsSmart;
        }


    }
}
