/*
 * Percent-decodes every request header value in place with Uri.UnescapeDataString, then passes the
 * request on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Smart.Api.Shared.Middleware;

public class DecodeHeadersMiddleware
{
    private readonly RequestDelegate _next;
    public DecodeHeadersMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task Invoke(HttpContext context)
    {
        foreach (var k in context.Request.Headers.ToList()) // ToList para evitar modificação em enumeração
        {
            // The implicit string conversion joins a multi-valued header into one comma-separated
            // value before unescaping.
            context.Request.Headers[k.Key] = Uri.UnescapeDataString(k.Value!);
        }

        await _next(context);
    }
}
