/*
 * Links providers to certificates through CertPsv rows in a shared SmartDbContext, and resolves a
 * provider's display name from the Psvs set. Queries return tracked entities, so edits made to
 * them are picked up by the next SaveChanges on the context. Add, update and remove only change
 * tracked state and write nothing themselves.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class CertPsvRepository : ICertPsvRepository
    {
        private readonly SmartDbContext _context;

        public CertPsvRepository(SmartDbContext context)
        {
            _context = context;
        }

        public async Task<List<CertPsv>> ListarPorPsvCodAsync(int psvCod)
        {
            return await _context.CertPsvs
                .Where(x => x.CertPsvPsvCod == psvCod)
                .ToListAsync();
        }

        /// <summary>
        /// Active means the CertPsvAtivo flag equals the literal "S". Any other value, including a
        /// lowercase "s", counts as inactive.
        /// </summary>
        public async Task<CertPsv?> ObterAtivoPorPsvCodAsync(int psvCod)
        {
            return await _context.CertPsvs
                .FirstOrDefaultAsync(x => x.CertPsvPsvCod == psvCod && x.CertPsvAtivo == "S");
        }

        /// <summary>
        /// Projects only name and nickname, so the full row is not loaded. Returns null when the
        /// provider does not exist. Otherwise it returns the trimmed name if that is non-empty,
        /// else the trimmed nickname, which may itself be empty or null. Example: name "   " with
        /// nickname " ABC " gives "ABC".
        /// </summary>
        public async Task<string?> ObterNomePrestadorAsync(int psvCod)
        {
            var psv = await _context.Psvs
                .Where(p => p.PsvCod == psvCod)
                .Select(p => new { p.PsvNome, p.PsvApel })
                .FirstOrDefaultAsync();

            if (psv == null) return null;

            var nomeDisplay = psv.PsvNome?.Trim();
            if (!string.IsNullOrEmpty(nomeDisplay)) return nomeDisplay;

            var apelido = psv.PsvApel?.Trim();
            return apelido;
        }

        public async Task<CertPsv?> ObterPorPsvCodECertIdAsync(int psvCod, int certId)
        {
            return await _context.CertPsvs
                .FirstOrDefaultAsync(x => x.CertPsvPsvCod == psvCod && x.CertPsvCertId == certId);
        }

        public async Task<CertPsv?> ObterPorIdAsync(int certPsvId)
        {
            return await _context.CertPsvs
                .FirstOrDefaultAsync(x => x.CertPsvId == certPsvId);
        }

        public async Task AdicionarAsync(CertPsv certPsv)
        {
            await _context.CertPsvs.AddAsync(certPsv);
        }

        public async Task AtualizarAsync(CertPsv certPsv)
        {
            _context.CertPsvs.Update(certPsv);
            await Task.CompletedTask;
        }

        public async Task RemoverAsync(CertPsv certPsv)
        {
            _context.CertPsvs.Remove(certPsv);
            await Task.CompletedTask;
        }
    }
}
