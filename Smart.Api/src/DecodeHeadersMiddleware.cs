/*
 * Percent-decodes every request header value in place, then passes the request to the next
 * middleware.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;
using System.Threading.Tasks;

public class DecodeHeadersMiddleware
{
    private readonly RequestDelegate _next;

    public DecodeHeadersMiddleware(RequestDelegate next)
    {
        _next = next;
    }

    public async Task Invoke(HttpContext context)
    {
        // ToList takes a snapshot, so the loop can assign headers without changing the collection
        // it is enumerating.
        foreach (var k in context.Request.Headers.ToList())
        {
            context.Request.Headers[k.Key] = Uri.UnescapeDataString(k.Value);
        }

        await _next(context);
    }
}
