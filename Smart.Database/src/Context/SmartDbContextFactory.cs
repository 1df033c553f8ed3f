/*
 * Resolves the IDbContextFactory<T> registered in the service provider, then either returns it or
 * uses it to create a context, in sync and async forms. GetRequiredService throws
 * InvalidOperationException when no factory for T was registered, for example by
 * SetarContextoEmDbContexts.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Smart.Database.Context;

public class SmartDbContextFactory {
private readonly IServiceProvider _serviceProvider;

    public SmartDbContextFactory(IServiceProvider serviceProvider)
    {
_serviceProvider = serviceProvider;
}

    /// <summary>
    /// Cria um DbContext do tipo informado a partir da IDbContextFactory registrada.
    /// </summary>
    public async Task<T> CreateDbContextAsync<T>() where T : DbContext
    {
   // Each call builds a new context instance, which the caller owns and should dispose.
   return await _serviceProvider.GetRequiredService<IDbContextFactory<T>>().CreateDbContextAsync();
}

    public async Task<IDbContextFactory<T>> CreateDbContextIDbContextFactoryAsync<T>() where T : DbContext
{
return _serviceProvider.GetRequiredService<IDbContextFactory<T>>();
}

    public T CreateDbContext<T>() where T : DbContext
{
return _serviceProvider.GetRequiredService<IDbContextFactory<T>>().CreateDbContext();
}

    public IDbContextFactory<T> CreateDbContextIDbContextFactory<T>() where T : DbContext
{
return _serviceProvider.GetRequiredService<IDbContextFactory<T>>();
}
}
