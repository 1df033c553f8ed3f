/*
 * Extension on IApplicationBuilder that returns the same builder untouched, so calls can still be
 * chained.
 */
using Smart.Util;

using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;

namespace Smart.Autentication.Extensoes
{
    public static class IniciarBanco
    {
        public static IApplicationBuilder CriarBancoConexoes(this IApplicationBuilder app)
        {
            return app;
        }
    }
}
