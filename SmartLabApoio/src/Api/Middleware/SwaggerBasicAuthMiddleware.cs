/*
 * Puts HTTP Basic authentication on any request whose path contains "swagger" in any letter case,
 * checking it against the SwaggerAuth:User and SwaggerAuth:Password settings. Every other path
 * passes straight through. When the credentials match, the pipeline continues; otherwise the
 * middleware answers 401 with a Basic challenge and stops the request there.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;
using System.Net.Http.Headers;
using System.Text;

namespace SmartLabApoio.Api.Middleware
{
    public class SwaggerBasicAuthMiddleware
    {
        private readonly RequestDelegate next;
        private readonly IConfiguration _configuration;

        public SwaggerBasicAuthMiddleware(RequestDelegate next, IConfiguration configuration)
        {
            this.next = next;
            this._configuration = configuration;
        }


        public async Task InvokeAsync(HttpContext context)
        {
            if (context.Request.Path.Value.Contains("swagger", StringComparison.OrdinalIgnoreCase))
            {
                string? header = context.Request.Headers["Authorization"];

                // The scheme prefix is matched case-sensitively, so a header starting with "basic
                // " is treated as absent and gets a 401.
                if (header != null && header.StartsWith("Basic "))
                {
                    var authHeader = AuthenticationHeaderValue.Parse(header);
                    var credentialsByteArray = Convert.FromBase64String(authHeader.Parameter);
                    // The decoded text is expected as "user:password"; for example, "a:b:c" splits
                    // into three parts and only "a" and "b" are compared.
                    var credentials = Encoding.UTF8.GetString(credentialsByteArray).Split(':');
                    var user = credentials[0];
                    var password = credentials[1];

                    var userConfig = _configuration["SwaggerAuth:User"];
                    var passwordConfig = _configuration["SwaggerAuth:Password"];

                    // Both comparisons are ordinal and case-sensitive.
                    if (user.Equals(userConfig) &&
                        password.Equals(passwordConfig))
                    {
                        await next.Invoke(context).ConfigureAwait(false);
                        return;
                    }

                }

                // A WWW-Authenticate header of Basic makes browsers show a login prompt.
                context.Response.Headers["WWW-Authenticate"] = new StringValues("Basic");
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }

            await next.Invoke(context).ConfigureAwait(false);
        }
    }
}
