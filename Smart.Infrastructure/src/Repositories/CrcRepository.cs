/*
 * Loads every non-null CrcHash and returns the values normalised into a set for quick membership
 * checks.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Smart.Infrastructure.Persistence.Repositories
{
    public class CrcRepository : ICrcRepository
    {
        private readonly SmartDbContext _context;

        public CrcRepository(SmartDbContext context)
        {
            _context = context;
        }


        public async Task<HashSet<string>> ListarHashesConfiaveisAsync()
        {
            var hashes = await _context.Crcs
                .Where(x => x.CrcHash != null)
                .Select(x => x.CrcHash)
                .AsNoTracking()
                .ToListAsync();


            // Spaces are stripped, the ends trimmed and letters upper-cased with the invariant
            // culture, so "ab 12 cd" becomes "AB12CD". Blank results are dropped, and duplicates
            // collapse in the set.
            return hashes.Select(h => h.Replace(" ", string.Empty).Trim().ToUpperInvariant()).Where(h => h.Length > 0).ToHashSet();
        }
    }
}
