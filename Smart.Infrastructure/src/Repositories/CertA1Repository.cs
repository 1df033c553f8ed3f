/*
 * Stages CertA1 rows in the EF Core change tracker of a shared SmartDbContext, with one lookup by
 * provider code plus add, update and remove. None of these methods saves. The changes reach the
 * database only when SaveChanges is called on the same context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class CertA1Repository : ICertA1Repository
    {
        private readonly SmartDbContext _context;

        public CertA1Repository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns null when no row has this code.
        /// </summary>
        public async Task<CertA1?> ObterPorPsvCodAsync(int psvCod)
        {
            return await _context.CertA1s
                .FirstOrDefaultAsync(x => x.CertA1PsvCod == psvCod);
        }

        public async Task AdicionarAsync(CertA1 certA1)
        {
            await _context.CertA1s.AddAsync(certA1);
        }

        public async Task AtualizarAsync(CertA1 certA1)
        {
            _context.CertA1s.Update(certA1);
            await Task.CompletedTask;
        }

        public async Task RemoverAsync(CertA1 certA1)
        {
            _context.CertA1s.Remove(certA1);
            await Task.CompletedTask;
        }
    }
}
