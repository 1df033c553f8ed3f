/*
 * Fills the injected IRequestContext on each request and then passes control on. When the identity
 * has claims, it takes the claim set from the bearer token in the Authorization header, or else
 * from the identity. It then decrypts and deserializes the "dados" claim and builds a ClaimsSmart
 * from it plus the decrypted "setorlogado" header.
 */
using Microsoft.AspNetCore.Http;
using Smart.Application.Interfaces;
using Smart.Domain.Entities;
using Smart.Util;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text.Json;

namespace Smart.Autentication.Middleware
{
    public class RequestContextMiddleware
    {
        private readonly RequestDelegate _next;
        public RequestContextMiddleware(RequestDelegate next)
        {
            _next = next;
        }
        public async Task InvokeAsync(HttpContext context, IRequestContext requestContext)
        {
            var identity = context.User.Identity as ClaimsIdentity;

            string environment = String.Empty;
            string usr = String.Empty;
            string unidade = String.Empty;
            // Sector default, kept when there are no claims, when the header is absent, or when
            // the header decrypts to empty.
            string str = "999";
            string usrSenha = String.Empty;
            Dictionary<string, string> claimsTratados = new Dictionary<string, string>();
            string dadosEncriptados = string.Empty;

            if (identity != null)
            {
                var claims = identity.Claims;
                string tokenString = string.Empty;
                if (claims is not null && claims.Count() > 0)
                {

                    if (context != null && context.Request.Headers.TryGetValue("Authorization", out var data))
                    {
                        var authHeader = data.ToString();
                        if (authHeader.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                        {
                            tokenString = authHeader.Substring("Bearer ".Length).Trim();

                            var handler = new JwtSecurityTokenHandler();
                            var token = handler.ReadJwtToken(tokenString);
                            // Claims are keyed by type and duplicates keep the first value, so two
                            // "role" claims "a" and "b" give role = "a".
                            claimsTratados = token.Claims.GroupBy(c => c.Type).ToDictionary(g => g.Key, g => g.First().Value);

                        }
                    }
                    // An empty dictionary means no bearer token was read, so the identity's claims
                    // are used. Only this branch stores them on requestContext.Claims.
                    if (claimsTratados.Count() == 0)
                    {
                        requestContext.Claims = claims;
                        dadosEncriptados = claims.FirstOrDefault(x => x.Type == "dados")?.Value;
                    }
                    else
                    {
                        // The token must carry a "dados" claim, or the indexer throws
                        // KeyNotFoundException.
                        dadosEncriptados = claimsTratados["dados"];
                    }

                    dadosEncriptados = UtilFormatarDados.Decrypt(dadosEncriptados);

                    // The payload must be a JSON object of strings with environment, usr, unidade
                    // and usr_senha, since each is read by indexer.
                    var dados = JsonSerializer.Deserialize<Dictionary<string, string>>(dadosEncriptados);
                    requestContext.Dados = dados;
                    environment = dados["environment"];
                    usr = dados["usr"];
                    unidade = dados["unidade"]; ;
                      
                    if(context != null && context.Request.Headers.TryGetValue("setorlogado", out var setor))
                    {
                        str = UtilFormatarDados.Decrypt(Uri.UnescapeDataString(setor.ToString()));
                        str = string.IsNullOrEmpty(str) ? "999" : str;
                    }

                    usrSenha = dados["usr_senha"];

                    ClaimsSmart claimsSmart = new ClaimsSmart();
                    claimsSmart.Ambiente = environment;
                    claimsSmart.Unidade = unidade;
                    claimsSmart.Usuario = usr;
                    claimsSmart.Senha = usrSenha;
                    claimsSmart.Setor = str;

                    requestContext.ClaimSmart = claimsSmart;

                }

            }
                        
            // Runs even without an identity, so Origem and Str are always set, while ClaimSmart is
            // set only when claims exist.
            requestContext.Origem = "auth";
            requestContext.Str = str;

            // Buffering lets later handlers read the request body more than once.
            context.Request.EnableBuffering(); 
            
            await _next(context);
        }
    }
}
