/*
 * Reads and stages CertParm rows through a shared SmartDbContext, filtering by provider code and
 * certificate id together. Add, update and remove only mark entity state, and a later SaveChanges
 * on the same context writes them.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class CertParmRepository : ICertParmRepository
    {
        private readonly SmartDbContext _context;

        public CertParmRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Both keys must match. When nothing matches, the result is an empty list, not null, and
        /// the rows it returns are tracked.
        /// </summary>
        public async Task<List<CertParm>> ListarPorPsvECertAsync(int psvCod, int certId)
        {
            return await _context.CertParms
                .Where(x => x.CertParmPsvCod == psvCod && x.CertParmCertId == certId)
                .ToListAsync();
        }

        public async Task AdicionarAsync(CertParm certParm)
        {
            await _context.CertParms.AddAsync(certParm);
        }

        public async Task AtualizarAsync(CertParm certParm)
        {
            _context.CertParms.Update(certParm);
            await Task.CompletedTask;
        }

        public async Task RemoverAsync(CertParm certParm)
        {
            _context.CertParms.Remove(certParm);
            await Task.CompletedTask;
        }
    }
}
