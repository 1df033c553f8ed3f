namespace Smart.Application.Interfaces.Repositories;

/// <summary>
/// Unit of Work para gerenciar transacoes.
/// </summary>
public interface IUnitOfWork : IDisposable
{
    /// <summary>
    /// Commit returns the count of rows written; RollBack drops the staged changes.
    /// </summary>
    int Commit();
    void RollBack();
    Task<int> CommitAsync();
    /// <summary>
    /// The returned transaction must be committed or disposed by the caller.
    /// </summary>
    Task<IAppTransaction> BeginTransactionAsync();
}
