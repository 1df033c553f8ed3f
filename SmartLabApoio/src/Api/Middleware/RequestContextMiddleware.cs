using Microsoft.AspNetCore.Http;
using Smart.Application.Interfaces;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using System.Security.Claims;

namespace SmartLabApoio.Api.Middleware
{
    public class RequestContextMiddleware
    {
        private readonly RequestDelegate _next;

        public RequestContextMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            // Resolved per request, so the claims set here last only for this request.
            var requestContext = context.RequestServices.GetRequiredService<IRequestContextLabApoio>();

            // Only authenticated identities fill the context; anonymous requests leave it as
            // resolved, so this middleware must run after authentication.
            if (context.User.Identity is ClaimsIdentity identity && identity.IsAuthenticated)
            {
                // Usuario stays null when the token carries no "Usuario" claim.
                var usuario = identity.FindFirst("Usuario")?.Value;
                requestContext.ClaimsSmartLabApoio = new ClaimsSmartLabApoio()
                {
                    Usuario = usuario
                };
                // The shared services (OrdemServicoService, AuditoriaRepository...) read the user from IRequestContext.
                context.RequestServices.GetRequiredService<IRequestContext>().ClaimSmart = new ClaimsSmart { Usuario = usuario };
                // Without a sector in the token the unit's hour comes from sector "999", as for a request without claims.
                await context.RequestServices.GetRequiredService<FusoHorario>().SetUtc("999");
            }

            await _next(context);
        }
    }
}
