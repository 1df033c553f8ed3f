/*
 * Reads user rows by login and stages new GRW rows on the shared EF Core context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories.LabApoio
{
    public class AuthRepository : IAuthRepository
    {
        private readonly SmartDbContext _context;
		private readonly InfoBancoService _infoBancoService;

		public AuthRepository(SmartDbContext context, InfoBancoService infoBancoService)
        {
            _context = context;
            _infoBancoService = infoBancoService;
        }

        public async Task<Usi?> GetByIdAsync(string login, CancellationToken ct)
        {
            // Matches on login; untracked, and returns null when no user has that login.
            return await _context.Usi
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.UsiLogin == login, ct);
        }

        public async Task AddAsync(Grw entity, CancellationToken ct)
        {
            // Only stages the row; the caller must save the context for it to persist.
            await _context.Grw.AddAsync(entity, ct);
        }
    }
}
