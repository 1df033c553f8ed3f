/*
 * Adds SwaggerBasicAuthMiddleware to the app's request pipeline at the point where
 * UseSwaggerAuthorized is called, so it sees only requests that reach that point.
 */
namespace SmartLabApoio.Api.Middleware
{
    public static class SwaggerBasicAuthMiddlewareExtensions
    {
        public static IApplicationBuilder UseSwaggerAuthorized(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<SwaggerBasicAuthMiddleware>();
        }
    }
}
