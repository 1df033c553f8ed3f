/*
 * Wraps SmartDbContext as the unit of work: commits call SaveChanges, BeginTransactionAsync hands
 * out the EF transaction behind IAppTransaction, and Dispose disposes the context it was given.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Infrastructure.Extensao;
using Smart.Infrastructure.Persistence.Context;
using Smart.Infrastructure.Persistence.Repositories;

namespace Smart.Infrastructure.Persistence.Uow
{
    public class UnitOfWork : IUnitOfWork
    {
        private readonly SmartDbContext _context;

        public UnitOfWork(SmartDbContext context) => _context = context;

        public async Task<int> CommitAsync()
        {
            try
            {
                // Puts a new instance in EfSqlLogger.Current before saving, so the catch block
                // prints the value set for this commit.
                SetDbsContextExtensions.EfSqlLogger.Current.Value = new();
                return await _context.SaveChangesAsync();
            }
             catch
            {
                // só printa se estiver anexado ao debugger
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    Console.WriteLine("=========== SQL LOG ===========");
                    Console.WriteLine(SetDbsContextExtensions.EfSqlLogger.Current.Value?.ToString());
                }
                // Rethrows the original exception unchanged after the optional log.
                throw;
            }
        }

        public async Task<IAppTransaction> BeginTransactionAsync()
        {
            var tx = await _context.Database.BeginTransactionAsync();
            return new EFAppTransaction(tx);
        }

        public void Dispose()
        {
            // The context is owned by this unit of work, so it cannot be used after Dispose.
            _context.Dispose();
        }

        //-----------------------------//
        // Métodos síncronos de commit //
        //-----------------------------//
        public int Commit() => _context.SaveChanges();

        public void RollBack() { }
    }
}
