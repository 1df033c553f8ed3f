using Microsoft.Extensions.DependencyInjection;
using Smart.LaudoGen.Contracts;
using Smart.LaudoGen.Core.Services;
using Smart.LaudoGen.Core.Strategies;

namespace Smart.LaudoGen.Core.Extensions;

/// <summary>
/// Extensões para registro de dependências no container.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Adiciona os serviços de geração de laudos ao container.
    /// </summary>
    /// <param name="services">Coleção de serviços.</param>
    /// <returns>Coleção de serviços para encadeamento.</returns>
    public static IServiceCollection AddLaudoGen(this IServiceCollection services)
    {
        // Serviço principal de processamento
        services.AddScoped<ILaudoProcessorService, LaudoProcessorService>();

        // Factory de estratégias
        services.AddScoped<ILaudoStrategyFactory, LaudoStrategyFactory>();

        // Serviço de impressão
        services.AddScoped<ILaudoImpressaoService, LaudoImpressaoService>();

        // Serviço de preenchimento de templates RTF
        services.AddScoped<ILaudoRtfPlaceholderService, LaudoRtfPlaceholderService>();

        // Registrar todas as estratégias
        RegisterStrategies(services);

        // All services here are scoped, so a singleton that takes them as dependencies would fail
        // scope validation or hold them beyond their scope.
        return services;
    }

    /// <summary>
    /// Every strategy is registered under the same interface, so injecting
    /// IEnumerable&lt;ILaudoGenerationStrategy&gt; yields all eleven in this order, while resolving
    /// a single ILaudoGenerationStrategy yields only the last one registered. These use Add rather
    /// than TryAdd, so calling AddLaudoGen twice registers each strategy twice.
    /// </summary>
    private static void RegisterStrategies(IServiceCollection services)
    {
        // Estratégias base
        services.AddScoped<ILaudoGenerationStrategy, LaudoSimplesStrategy>();
        services.AddScoped<ILaudoGenerationStrategy, LaudoDiversosStrategy>();
        services.AddScoped<ILaudoGenerationStrategy, LaudoTextoLivreStrategy>();
        services.AddScoped<ILaudoGenerationStrategy, LaudoCompostoStrategy>();

        // Estratégias específicas
        services.AddScoped<ILaudoGenerationStrategy, LaudoHemogramaStrategy>();
        services.AddScoped<ILaudoGenerationStrategy, LaudoSumarioUrinaStrategy>();
        services.AddScoped<ILaudoGenerationStrategy, LaudoParasitologicoStrategy>();
        services.AddScoped<ILaudoGenerationStrategy, LaudoAntibiogramaStrategy>();

        // Estratégias específicas
        services.AddScoped<ILaudoGenerationStrategy, LaudoExamesMultiplosStrategy>();
        services.AddScoped<ILaudoGenerationStrategy, LaudoCombinadoStrategy>();
        // Because this is the last registration, it is the one returned when a single
        // ILaudoGenerationStrategy is resolved. Adding a strategy after it changes that result.
        services.AddScoped<ILaudoGenerationStrategy, LaudoFormularioStrategy>();
    }
}
