/*
 * Queries Lga rows from the injected EF Core context that match both given attribute values,
 * returning them ordered by LgaNum.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.EntityFrameworkCore;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class LgaRepository : ILgaRepository
    {
        private readonly SmartDbContext _context;

        public LgaRepository(SmartDbContext context)
        {
            _context = context;
        }

        public async Task<List<Lga>> BuscarPaletaPorAtributoAsync(int atrDsc, short atrNum)
        {
            // No match yields an empty list. Results are untracked, so changes to them are not
            // saved through this context.
            return await _context.Lgas
                .Where(l => l.LgaAtrDsc == atrDsc && l.LgaAtrNum == atrNum)
                .OrderBy(l => l.LgaNum)
                .AsNoTracking()
                .ToListAsync();
        }
    }
}
