/*
 * Reads DAAI configuration, the Cfg row and pending DAAI entries, and stages adds, updates and
 * removals of pending entries on the shared SmartDbContext. None of these methods calls
 * SaveChanges, so their changes reach the database only when that context is saved. The read
 * methods use AsNoTracking or project to scalars. The two lookups inner-join users to
 * professionals and smk to esp rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class DaaiRepository : IDaaiRepository
    {
        private readonly SmartDbContext _context;

        public DaaiRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// With no ordering, which of several rows that have an API key comes back is not fixed.
        /// </summary>
        public async Task<DaaiCfg?> BuscarConfiguracaoAsync()
        {
            return await _context.DaaiCfgs
                .AsNoTracking()
                .FirstOrDefaultAsync(c => c.DaaiCfgApikey != null);
        }

        public async Task<Cfg?> BuscarCfgAsync()
        {
            return await _context.Cfgs
                .AsNoTracking()
                .FirstOrDefaultAsync();
        }

        public async Task<List<DaaiPnd>> BuscarPendenciasPorCpfAsync(string cpf)
        {
            return await _context.DaaiPnds
                .AsNoTracking()
                .Where(p => p.DaaiPndPsvCpf == cpf)
                .ToListAsync();
        }

        public async Task AdicionarPendenciaAsync(DaaiPnd pendencia)
        {
            await _context.DaaiPnds.AddAsync(pendencia);
        }

        public async Task AtualizarPendenciaAsync(DaaiPnd pendencia)
        {
            // Update marks the entity Modified, so saving writes all its columns.
            _context.DaaiPnds.Update(pendencia);
            await Task.CompletedTask;
        }

        /// <summary>
        /// The entries are loaded as tracked instances because RemoveRange needs entities; if none
        /// match, nothing is removed.
        /// </summary>
        public async Task RemoverPendenciasPorCpfAsync(string cpf)
        {
            var pendencias = await _context.DaaiPnds
                .Where(p => p.DaaiPndPsvCpf == cpf)
                .ToListAsync();
            _context.DaaiPnds.RemoveRange(pendencias);
        }

        public async Task RemoverPendenciaPorApiIdECpfAsync(long apiId, string cpf)
        {
            var pendencia = await _context.DaaiPnds
                .FirstOrDefaultAsync(p => p.DaaiPndApiId == apiId && p.DaaiPndPsvCpf == cpf);

            // A missing apiId and CPF pair is silently ignored.
            if (pendencia != null)
                _context.DaaiPnds.Remove(pendencia);
        }

        public async Task<string?> BuscarCpfProfissionalAsync(string login)
        {
            // Because of the inner join, a login with no matching professional yields null.
            return await _context.Usrs
                .Join(_context.Psvs,
                    usr => usr.UsrPsv,
                    psv => psv.PsvCod,
                    (usr, psv) => new { usr, psv })
                .Where(x => x.usr.UsrLogin == login)
                .Select(x => x.psv.PsvCpf)
                .FirstOrDefaultAsync();
        }

        public async Task<string?> BuscarEspecialidadeDaaiAsync(string smkTipo, string smkCod)
        {
            var espDaai = await _context.Smks
                .Join(_context.Esps,
                    smk => smk.SmkEspCod,
                    esp => esp.EspCod,
                    (smk, esp) => new { smk, esp })
                .Where(x => x.smk.SmkTipo == smkTipo && x.smk.SmkCod == smkCod)
                .Select(x => x.esp.EspDaai)
                .FirstOrDefaultAsync();

            // Trim runs only when a value was found; null stays null.
            return espDaai?.Trim();
        }
    }
}
