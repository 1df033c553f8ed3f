/*
 * Supports digital-certificate flows over several tables of a shared SmartDbContext. It reads
 * provider data, checks whether Rcl, Apm and Pex records exist and what their logical-delete or
 * signature fields hold, stages new Cdg rows, and updates those records. Lookups come as untracked
 * versions for checks and tracked versions for records that will be changed. Nothing here saves,
 * so Cdg inserts and record updates are written together when SaveChanges runs on the same
 * context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class CertificadoDigitalRepository : ICertificadoDigitalRepository
    {
        private readonly SmartDbContext _context;

        public CertificadoDigitalRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Loads the whole untracked Psv row and returns its CPF. The result is null both when the
        /// provider is missing and when its CPF is null.
        /// </summary>
        public async Task<string?> BuscarPsvCpfPorCodAsync(int psvCod)
        {
            var psv = await _context.Psvs
                .AsNoTracking()
                .Where(x => x.PsvCod == psvCod)
                .FirstOrDefaultAsync();

            return psv?.PsvCpf;
        }

        /// <summary>
        /// Adds the principal Cdg to the tracker, and the auxiliary one too when it is given, then
        /// returns the same principal instance. Database-generated keys on it are filled in only
        /// after SaveChanges.
        /// </summary>
        public async Task<Domain.Entities.Cdg> GravarCdgAsync(Domain.Entities.Cdg cdgPrincipal, Domain.Entities.Cdg? cdgAuxiliar, int? caxId)
        {
            await _context.Cdgs.AddAsync(cdgPrincipal);

            if (cdgAuxiliar != null)
            {
                await _context.Cdgs.AddAsync(cdgAuxiliar);
            }

            return cdgPrincipal;
        }

        /// <summary>
        /// Returns true only when the Rcl exists and both RclCdgSerie and RclCdgNum are positive;
        /// for example, serie 1 with number 0 gives false. All four key values must match exactly,
        /// including the full DateTime of RclDthr.
        /// </summary>
        public async Task<bool> VerificarCdgPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            var rcl = await _context.Rcls
                .AsNoTracking()
                .Where(x =>
                    x.RclPac == rclPac &&
                    x.RclTpcod == rclTpcod &&
                    x.RclCod == rclCod &&
                    x.RclDthr == rclDthr)
                .FirstOrDefaultAsync();

            if (rcl != null && rcl.RclCdgSerie > 0 && rcl.RclCdgNum > 0)
            {
                return true;
            }

            return false;
        }

        public async Task<Rcl?> ValidarStatusRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            return await _context.Rcls
                .AsNoTracking()
                .Where(x =>
                    x.RclPac == rclPac &&
                    x.RclTpcod == rclTpcod &&
                    x.RclCod == rclCod &&
                    x.RclDthr == rclDthr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns only the ApmDelLogica value. A null result means either no matching record or a
        /// null column, and the caller cannot tell which.
        /// </summary>
        public async Task<string?> ValidarStatusApmAsync(int apmPac, short apmHsp, short apmNum)
        {
            return await _context.Apms
                .AsNoTracking()
                .Where(x => x.ApmNum == apmNum &&
                            x.ApmPac == apmPac &&
                            x.ApmHsp == apmHsp)
                .Select(x => x.ApmDelLogica)
                .FirstOrDefaultAsync();
        }

        public async Task<string?> ValidarStatusPexAsync(int pexPac, DateTime pexDthr)
        {
            return await _context.Pexs
                .AsNoTracking()
                .Where(x => x.PexPac == pexPac &&
                            x.PexDthr == pexDthr)
                .Select(x => x.PexDelLogica)
                .FirstOrDefaultAsync();
        }

        public async Task<Psv?> BuscarPsvPorCodAsync(int psvCod)
        {
            return await _context.Psvs
                .AsNoTracking()
                .Where(x => x.PsvCod == psvCod)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Unlike ValidarStatusRclAsync, the result is tracked, so property changes the caller
        /// makes are written at SaveChanges even without AtualizarRclAsync.
        /// </summary>
        public async Task<Rcl?> BuscarRclPorChaveComTrackingAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            return await _context.Rcls
                .Where(x =>
                    x.RclPac == rclPac &&
                    x.RclTpcod == rclTpcod &&
                    x.RclCod == rclCod &&
                    x.RclDthr == rclDthr)
                .FirstOrDefaultAsync();
        }

        public async Task<Pex?> BuscarPexPorChaveComTrackingAsync(int pexPac, DateTime pexDthr)
        {
            return await _context.Pexs
                .Where(x => x.PexPac == pexPac &&
                            x.PexDthr == pexDthr)
                .FirstOrDefaultAsync();
        }

        public async Task<Apm?> BuscarApmPorChaveComTrackingAsync(int apmPac, short apmHsp, short apmNum)
        {
            return await _context.Apms
                .Where(x => x.ApmPac == apmPac &&
                            x.ApmHsp == apmHsp &&
                            x.ApmNum == apmNum)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Update marks every column of the entity as modified. The method finishes synchronously,
        /// and the write waits for SaveChanges.
        /// </summary>
        public async Task AtualizarRclAsync(Rcl rcl)
        {
            _context.Rcls.Update(rcl);
        }

        public async Task AtualizarPexAsync(Pex pex)
        {
            _context.Pexs.Update(pex);
        }

        public async Task AtualizarApmAsync(Apm apm)
        {
            _context.Apms.Update(apm);
        }

        public async Task<Cax?> BuscarCaxPorIdAsync(int caxId)
        {
            return await _context.Caxs
                .AsNoTracking()
                .Where(x => x.CaxId == caxId)
                .FirstOrDefaultAsync();
        }
    }
}
