/*
 * Wraps an EF Core IDbContextTransaction behind IAppTransaction and passes commit, rollback and
 * async disposal straight through to it, so callers need no EF types.
 */
using Microsoft.EntityFrameworkCore.Storage;
using Smart.Application.Interfaces.Repositories;
using System;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class EFAppTransaction : IAppTransaction, IAsyncDisposable
    {
        private readonly IDbContextTransaction _transaction;

        public EFAppTransaction(IDbContextTransaction transaction)
        {
            _transaction = transaction;
        }

        public async Task CommitAsync() => await _transaction.CommitAsync();
        public async Task RollbackAsync() => await _transaction.RollbackAsync();
        public async ValueTask DisposeAsync() => await _transaction.DisposeAsync();
    }
}
