/*
 * Fills the scoped IRequestContext from the authenticated user before the rest of the pipeline
 * runs. When the identity has claims, the "dados" claim is decrypted and deserialized into a
 * string dictionary. That dictionary is stored as Dados and feeds a ClaimsSmart built from
 * environment, usr, unidade and usr_senha, plus a sector from the encrypted setorlogado header.
 * Origem and Str are set on every request, and Str defaults to "999".
 */
using Microsoft.AspNetCore.Http;
using Smart.Database;
using Smart.Database.Interface;
using Smart.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;

namespace Smart.Api.Middleware
{
    public class RequestContextMiddleware
    {
        private readonly RequestDelegate _next;

        public RequestContextMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        /// <summary>
        /// IRequestContext comes in as an InvokeAsync parameter, so it is resolved once per request
        /// rather than once for the middleware.
        /// </summary>
        public async Task InvokeAsync(HttpContext context, IRequestContext requestContext)
        {
            var identity = context.User.Identity as ClaimsIdentity;
            string ambiente = string.Empty;
            string usuario = string.Empty;
            string unidade = string.Empty;
            string setor = "999";
            string senha = string.Empty;

            var token = new Dictionary<string, string>();
            string dadosCriptografados = string.Empty;

            if (identity != null)
            {
                var claims = identity.Claims;
                var tokenBearer = string.Empty;

                // With no identity or no claims, only Origem and Str are set; Claims, Dados and
                // ClaimSmart are not touched by this method.
                if (claims != null && claims.Count() > 0)
                {
                    if (context != null && context.Request.Headers.TryGetValue("Authorization", out var authHeader) &&
                       authHeader.ToString().StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                    {
                        tokenBearer = authHeader.ToString().Substring("Bearer ".Length).Trim();
                        var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
                        var jwtToken = handler.ReadJwtToken(tokenBearer);
                        // Claims are grouped by type and the first value of each is kept, so a
                        // repeated claim type does not make ToDictionary throw.
                        token = jwtToken.Claims.GroupBy(c => c.Type).ToDictionary(g => g.Key, g => g.First().Value);
                    }

                    // se o token nao foi enviado como bearer
                    if (token.Count() == 0)
                    {
                        // Claims is assigned only when no Bearer token was read; when one was,
                        // requestContext.Claims is not set here.
                        requestContext.Claims = claims;
                    }

                    dadosCriptografados = claims.FirstOrDefault(c => c.Type == "dados")?.Value;

                    // descriptografa dados
                    dadosCriptografados = UtilFormatarDados.Decrypt(dadosCriptografados);

                    // desarializa
                    var claimsComplete = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(dadosCriptografados);

                    requestContext.Dados = claimsComplete;

                    // The indexers throw KeyNotFoundException if environment, usr, unidade or
                    // usr_senha is missing, and nothing in this method catches it.
                    ambiente = claimsComplete["environment"];
                    usuario = claimsComplete["usr"];
                    unidade = claimsComplete["unidade"];

                    if (context != null && context.Request.Headers.TryGetValue("setorlogado", out var setorHeader))
                    {
                        // The header is URL-unescaped and then decrypted, and an empty result
                        // falls back to "999"; without the header, setor stays "999".
                        setor = UtilFormatarDados.Decrypt(Uri.UnescapeDataString(setorHeader.ToString()));
                        setor = string.IsNullOrEmpty(setor) ? "999" : setor;
                    }

                    senha = claimsComplete["usr_senha"];

                    requestContext.ClaimSmart = new ClaimsSmart()
                    {
                        Ambiente = ambiente,
                        Unidade = unidade,
                        Usuario = usuario,
                        Senha = senha,
                        Setor = setor
                    };
                }
            }

            requestContext.Origem = "api";
            requestContext.Str = setor;
            // Buffering lets later components read the request body more than once.
            context.Request.EnableBuffering();

            await _next(context);
        }
    }
}
