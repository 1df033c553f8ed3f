/*
 * Registers DecryptQueryMiddleware; its position among the other Use calls decides which
 * components see the rewritten query.
 */
using Microsoft.AspNetCore.Builder;

namespace Smart.Api.Shared.Middleware;

public static class DecryptQueryMiddlewareExtensions
{
    public static IApplicationBuilder UseQueryParamDecryptor(this IApplicationBuilder builder)
    {
        return builder.UseMiddleware<DecryptQueryMiddleware>();
    }
}
