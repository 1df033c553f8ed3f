/*
 * Fills the per-request IRequestContext from the authenticated user's claims before later
 * components run. The "dados" claim is passed through UtilFormatarDados.Decrypt, parsed as a JSON
 * string dictionary, and copied into Dados and ClaimSmart, with the sector taken from the
 * setorlogado header. FusoHorario is then set for that sector. Origem and Str are set on every
 * request, even one without claims.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using Smart.Application.Interfaces;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using Smart.Util;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text.Json;

namespace Smart.Api.Shared.Middleware;

public sealed class RequestContextMiddleware
{
    private readonly RequestDelegate _next;

    public RequestContextMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    /// <summary>
    /// IRequestContext comes in through method injection, so each request gets the instance
    /// resolved from its own request services.
    /// </summary>
    public async Task InvokeAsync(HttpContext context, IRequestContext requestContext)
    {
        var identity = context.User.Identity as ClaimsIdentity;
        // "999" is the sector used when there are no claims, no usable dados, no setorlogado
        // header, or a header that decrypts to an empty value.
        var setor = "999";
        var dadosJwt = new Dictionary<string, string>();

        if (identity?.Claims is { } claims && claims.Any())
        {
            var dados = ExtrairClaimDados(context, claims, dadosJwt);

            if (!string.IsNullOrWhiteSpace(dados))
            {
                dados = UtilFormatarDados.Decrypt(dados);

                // Malformed JSON throws here and is not caught in this middleware.
                var dadosDict = JsonSerializer.Deserialize<Dictionary<string, string>>(dados);

                if (dadosDict is not null)
                {
                    requestContext.Dados = dadosDict;

                    // Missing keys become empty strings instead of causing a failure.
                    string ambiente = dadosDict.GetValueOrDefault("environment", string.Empty);
                    string usuario = dadosDict.GetValueOrDefault("usr", string.Empty);
                    string unidade = dadosDict.GetValueOrDefault("unidade", string.Empty);
                    string usr_senha = dadosDict.GetValueOrDefault("usr_senha", string.Empty);

                    // Header lookup ignores case, so setorLogado and setorlogado both match.
                    if (context.Request.Headers.TryGetValue("setorlogado", out var setorLogado))
                    {
                        string _setor = UtilFormatarDados.Decrypt(setorLogado.ToString());
                        
                        setor = string.IsNullOrEmpty(_setor) ? "999" : _setor;
                    }

                    requestContext.ClaimSmart = new ClaimsSmart
                    {
                        Ambiente = ambiente,
                        Unidade = unidade,
                        Usuario = usuario,
                        Senha = usr_senha,
                        Setor = setor,
                        // O servidor a que a requisição se dirige, que escolhe as linhas de ini_host.
                        Host = context.Request.Host.Host
                    };

                    // A hora da unidade (FusoHorario.ObterHoraUnidade) vem do fuso do setor logado.
                    await context.RequestServices.GetRequiredService<FusoHorario>().SetUtc(setor);
                }
            }

            // Claims is stored whenever the identity has any claims, even when dados is missing or
            // gave no dictionary.
            requestContext.Claims = claims;
        }

        requestContext.Origem = "api";
        requestContext.Str = setor;

        // Configura buffering para o body da request
        context.Request.EnableBuffering();

        await _next(context);
    }

    private static string? ExtrairClaimDados(HttpContext context, IEnumerable<Claim> claims, Dictionary<string, string> dadosJwt)
    {
        // usa as claims da identidade autenticada pelo pipeline
        foreach (var claim in claims)
        {
            // A repeated claim type keeps its last value, so the result is the value of the last
            // "dados" claim, or null.
            dadosJwt[claim.Type] = claim.Value;
        }

        if (dadosJwt.Count > 0)
        {
            if (dadosJwt.TryGetValue("dados", out var _dadosJwt))
            {
                return _dadosJwt;
            }
        }

        return claims.FirstOrDefault(c => c.Type == "dados")?.Value;
    }
}
