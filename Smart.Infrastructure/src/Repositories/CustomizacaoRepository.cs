/*
 * Reads Str rows and Lcs rows keyed by Str code, and stages Lcs inserts and updates on the shared
 * context. Untracked reads return detached copies, tracked ones return entities whose edits go out
 * when the context is saved. Nothing here saves.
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
    public class CustomizacaoRepository : ICustomizacaoRepository
    {
        private readonly SmartDbContext _context;

        public CustomizacaoRepository(SmartDbContext context)
        {
            _context = context;
        }

        public async Task<List<Str>> BuscarStrsAtivosAsync(string? str)
        {
            // Rows whose trimmed status is "I" are left out. An empty str compares each code with
            // itself and keeps every row; any other value needs an exact match with the trimmed
            // code.
            var strs = await _context.Strs
                .Where(x => !x.StrStatus.Trim().Equals("I") && x.StrCod.Trim() == (str == "" ? x.StrCod.Trim() : str))
                .AsNoTracking()
                .ToListAsync();

            return strs;
        }

        public async Task<Lcs?> BuscarLcsPorStrEAtivoAsync(string str)
        {
            var lcs = await _context.Lcs
                .Where(x => x.LcsStr.Equals(str) && x.LcsAtivo.Equals("S"))
                .AsNoTracking()
                .FirstOrDefaultAsync();

            return lcs;
        }

        /// <summary>
        /// Loads the sector's colour row, active or not (the sector is its key), for saving.
        /// </summary>
        public async Task<Lcs?> BuscarLcsPorStrEAtivoComToListAsync(string str)
        {
            // Without AsNoTracking the result is tracked. All matches are loaded, and the first is
            // taken in memory.
            var lcs = (await _context.Lcs
                .Where(x => x.LcsStr.Equals(str))
                .ToListAsync()).FirstOrDefault();

            return lcs;
        }

        public async Task<Lcs?> BuscarLcsPorStrEAtivoComTrackingAsync(string str)
        {
            // Uses the same active-row filter as the untracked lookup but tracks the result, so
            // changes to it are saved with the context.
            var lcsErroOtm = await _context.Lcs
                .Where(x => x.LcsStr.Equals(str) && x.LcsAtivo.Equals("S"))
                .FirstOrDefaultAsync();

            return lcsErroOtm;
        }

        public async Task AdicionarLcsAsync(Lcs lcs)
        {
            await _context.Lcs.AddAsync(lcs);
        }

        public async Task AtualizarLcsAsync(Lcs lcs)
        {
            // Update marks the entity Modified so every column is written on save. If another
            // instance with the same key is already tracked, EF Core throws instead.
            _context.Lcs.Update(lcs);
            await Task.CompletedTask;
        }
    }
}
