/*
 * Hands out Entity Framework Core contexts and context factories for any DbContext type by looking
 * up the `IDbContextFactory<T>` registered in the service provider. Each method resolves the
 * factory again on every call, and throws if no factory for `T` is registered. Callers own and
 * must dispose any context returned.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Smart.Infrastructure.Persistence.Context;

public class SmartDbContextFactory
{
	private readonly IServiceProvider _serviceProvider;

	public SmartDbContextFactory(IServiceProvider serviceProvider) => _serviceProvider = serviceProvider;

	public async Task<T> CreateDbContextAsync<T>() where T : DbContext
	{
		var factory = _serviceProvider.GetRequiredService<IDbContextFactory<T>>();
		return await factory.CreateDbContextAsync();
	}

	/// <summary>
	/// Returns the resolved factory itself without creating a context, so the caller can create
	/// contexts later. The task is already complete when returned.
	/// </summary>
	public async Task<IDbContextFactory<T>> CreateDbContextIDbContextFactoryAsync<T>() where T : DbContext
	{
		var factory = _serviceProvider.GetRequiredService<IDbContextFactory<T>>();
		return factory;
	}

	public T CreateDbContext<T>() where T : DbContext
	{
		var factory = _serviceProvider.GetRequiredService<IDbContextFactory<T>>();
		return factory.CreateDbContext();
	}

	public IDbContextFactory<T> CreateDbContextIDbContextFactory<T>() where T : DbContext
	{
		var factory = _serviceProvider.GetRequiredService<IDbContextFactory<T>>();
		return factory;
	}
}
