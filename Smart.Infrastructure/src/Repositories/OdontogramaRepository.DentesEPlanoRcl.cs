/*
 * Two read-only EF Core queries for odontograms. One lists the teeth linked to an odontogram, each
 * with its DenteDeciduo value. The other finds a plan's OdontoPlanoRcl row tied to a matching Rcl
 * entry. Both use AsNoTracking, so the returned entities are not tracked by the context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRepository : IOdontogramaRepository
    {

        public async Task<List<(int DenteCod, int OdontogramaCod, string DenteDeciduo)>> GetDenteOdontograma(int odontoCod)
        {
            // The inner join drops OdontoDentes rows whose DenteCod has no Dentes row. Tuples are
            // built in memory after ToListAsync because C# expression trees cannot contain tuple
            // literals.
            return await (from odontodente in _context.OdontoDentes
                          join dente in _context.Dentes on odontodente.DenteCod equals dente.DenteCod
                          where odontodente.OdontogramaCod == odontoCod
                          select new
                          {
                              odontodente.DenteCod,
                              odontodente.OdontogramaCod,
                              dente.DenteDeciduo
                          })
       .AsNoTracking()
                          .ToListAsync()
       .ContinueWith(t => t.Result.Select(x => (x.DenteCod, x.OdontogramaCod, x.DenteDeciduo)).ToList());
        }

        public async Task<OdontoPlanoRcl> GetRclPurge(string psvTpcod,int planoCod, int? rclCod, short? osmSerie, int? osmNum, int? smmNum)
        {
            // Rows are joined on RclDthr, then must also agree on patient, type and code. The Rcl
            // status must be "A" or "X". The query returns the first match, or null if none.
            return await _context.OdontoPlanoRcls
                .Join(_context.Rcls,
                        odontoPlano => odontoPlano.RclDthr,
                        rcl => rcl.RclDthr,
                        (odontoPlano, rcl) => new { odontoPlano, rcl })
                .Where(x => x.odontoPlano.RclPac == x.rcl.RclPac
                            && x.odontoPlano.RclTpcod == x.rcl.RclTpcod
                            && x.odontoPlano.RclCod == x.rcl.RclCod
                            && x.odontoPlano.PlanoCod == planoCod
                            && x.rcl.RclOsmSerie == osmSerie
                            && x.rcl.RclOsm == osmNum
                            && x.rcl.RclSmm == smmNum
                            && (x.rcl.RclStat == "A" || x.rcl.RclStat == "X"))
                .Select(x => x.odontoPlano)
                .AsNoTracking()
                .FirstOrDefaultAsync();
        }
    }
}
