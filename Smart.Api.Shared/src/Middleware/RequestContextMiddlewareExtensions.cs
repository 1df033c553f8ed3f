/*
 * Adds RequestContextMiddleware to the pipeline and returns the same builder for chaining.
 */
using Microsoft.AspNetCore.Builder;

namespace Smart.Api.Shared.Middleware;

public static class RequestContextMiddlewareExtensions
{
    public static IApplicationBuilder UseRequestContext(this IApplicationBuilder app)
    {
        app.UseMiddleware<RequestContextMiddleware>();
        return app;
    }
}
