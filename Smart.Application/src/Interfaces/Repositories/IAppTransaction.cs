namespace Smart.Application.Interfaces.Repositories;

/// <summary>
/// Abstração mínima para um "unit of work" transacional à nível de Application.
/// Permite que handlers controlem a transação sem importar implementações de infra.
/// </summary>
public interface IAppTransaction : IAsyncDisposable
{
	Task CommitAsync();
	Task RollbackAsync();
}
