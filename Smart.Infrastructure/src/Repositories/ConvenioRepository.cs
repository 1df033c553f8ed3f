/*
 * Looks up Cnv, Str, Hsp and Pac rows by their keys and runs one filtered, name-ordered Cnv
 * search, all read-only through AsNoTracking. Single-row lookups return null when nothing matches.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class ConvenioRepository : IConvenioRepository
    {
        private readonly SmartDbContext _context;

        public ConvenioRepository(SmartDbContext context)
        {
            _context = context;
        }

        public async Task<List<Cnv>> BuscarCnvsComFiltrosAsync( string cnvCod, string cnvNome)
        {
            // Starting from rows that have a code keeps uncoded entries out of every search,
            // filtered or not.
            var query = _context.Cnvs.Where(c => c.CnvCod != null);

            // Null or empty filters are skipped, so with both empty every coded row comes back
            // ordered by name.
            if (!string.IsNullOrEmpty(cnvCod))
            {
                query = query.Where(c => c.CnvCod == cnvCod);
            }

            if (!string.IsNullOrEmpty(cnvNome))
            {
                // The name filter is a case-insensitive substring test on either CnvNome or
                // CnvRsoc, so "san" matches a row holding "SAN" in either field.
                query = query.Where(c =>
                    c.CnvNome.ToLower().Contains(cnvNome.ToLower()) ||
                    c.CnvRsoc.ToLower().Contains(cnvNome.ToLower()));
            }

            query = query.OrderBy(c => c.CnvNome);

            return await query.AsNoTracking().ToListAsync();
        }

        public async Task<Str?> BuscarStrPorCodAsync(string strCod)
        {
            return (await _context.Strs.Where(x => x.StrCod == strCod).AsNoTracking().FirstOrDefaultAsync());
        }

        public async Task<Cnv?> BuscarCnvPorEmpCodAsync(int empCod)
        {
            // Takes the first row for the company code, with no ordering to choose among several.
            return await _context.Cnvs.Where(x => x.CnvEmpCod == empCod).AsNoTracking().FirstOrDefaultAsync();
        }

        public async Task<Cnv?> BuscarCnvPorCodAsync(string cnvCod)
        {
            return await _context.Cnvs.Where(c => c.CnvCod == cnvCod).AsNoTracking().FirstOrDefaultAsync();
        }

        public async Task<Hsp?> BuscarHspPorNumAsync(int pacReg, short hspNum)
        {
            return await _context.Hsps.Where(h => h.HspPac == pacReg && h.HspNum == hspNum).AsNoTracking().FirstOrDefaultAsync();
        }

        public async Task<Hsp?> BuscarHspAtivaMaisRecentePorPacienteAsync(int pacReg)
        {
            // Only rows with HspStat "A" count. Sorting by HspDthre descending puts the latest
            // first, and a patient with none active gets null.
            return await _context.Hsps
                .Where(h => h.HspPac == pacReg && h.HspStat == "A")
                .OrderByDescending(h => h.HspDthre)
                .AsNoTracking()
                .FirstOrDefaultAsync();
        }

        public async Task<Pac?> BuscarPacPorRegAsync(int pacReg)
        {
            return await _context.Pacs.Where(p => p.PacReg == pacReg).AsNoTracking().FirstOrDefaultAsync();
        }
    }
}
