/*
 * Manages Cert records and their CertCfg parameter children through a shared SmartDbContext. Reads
 * come as an untracked listing and a tracked single load, both with parameters included. The add,
 * update and remove methods for certificates and for parameters only stage changes until
 * SaveChanges runs on the same context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class CertRepository : ICertRepository
    {
        private readonly SmartDbContext _context;

        public CertRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Results are untracked and sorted by CertNome. Editing them has no effect unless they are
        /// passed to AtualizarAsync, whose Update call attaches them to the context.
        /// </summary>
        public async Task<List<Cert>> ListarComParametrosAsync()
        {
            return await _context.Certs
                .Include(x => x.CertCfgs)
                .AsNoTracking()
                .OrderBy(x => x.CertNome)
                .ToListAsync();
        }

        /// <summary>
        /// The result is tracked, so changes to the certificate or its loaded CertCfgs are detected
        /// at SaveChanges without calling AtualizarAsync.
        /// </summary>
        public async Task<Cert?> ObterComParametrosAsync(int certId)
        {
            return await _context.Certs
                .Include(x => x.CertCfgs)
                .FirstOrDefaultAsync(x => x.CertId == certId);
        }

        /// <summary>
        /// Checks existence without loading or tracking the entity.
        /// </summary>
        public async Task<bool> ExisteAsync(int certId)
        {
            return await _context.Certs
                .AsNoTracking()
                .AnyAsync(x => x.CertId == certId);
        }

        public async Task AdicionarAsync(Cert cert)
        {
            await _context.Certs.AddAsync(cert);
        }

        public async Task AtualizarAsync(Cert cert)
        {
            _context.Certs.Update(cert);
            await Task.CompletedTask;
        }

        public async Task RemoverAsync(Cert cert)
        {
            _context.Certs.Remove(cert);
            await Task.CompletedTask;
        }

        public async Task AdicionarParametroAsync(CertCfg certCfg)
        {
            await _context.CertCfgs.AddAsync(certCfg);
        }

        public async Task AtualizarParametroAsync(CertCfg certCfg)
        {
            _context.CertCfgs.Update(certCfg);
            await Task.CompletedTask;
        }

        public async Task RemoverParametroAsync(CertCfg certCfg)
        {
            _context.CertCfgs.Remove(certCfg);
            await Task.CompletedTask;
        }
    }
}
