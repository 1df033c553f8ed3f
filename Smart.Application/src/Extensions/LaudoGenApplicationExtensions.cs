/*
 * Registers LaudoPdfGenerator as the ILaudoPdfGenerator implementation with scoped lifetime, so
 * there is one instance per scope, and returns the same collection so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Smart.Application.Services.LaudoGen;
using Smart.LaudoGen.Contracts;

namespace Smart.Application.Extensions
{
    public static class LaudoGenApplicationExtensions
    {
        public static IServiceCollection AddLaudoGenApplicationServices(this IServiceCollection services)
        {
            services.AddScoped<ILaudoPdfGenerator, LaudoPdfGenerator>();
            return services;
        }
    }
}
