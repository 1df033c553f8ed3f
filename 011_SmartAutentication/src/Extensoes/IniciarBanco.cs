using Smart.Util;

using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Smart.Infrastructure.Context;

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
