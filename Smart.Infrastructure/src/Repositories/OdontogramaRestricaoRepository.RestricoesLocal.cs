/*
 * Reads restriction records through the shared EF Core `_context` with no-tracking queries, so the
 * returned entities are not tracked and edits to them are not saved. The first two methods filter
 * smk rows by their parent conjunto's active flag and `RtcConjuDentes` value. The third method
 * filters by the plan's `SmkCod` and by active part rows with a positive local.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System.Data;
using System.Data.SqlClient;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
    {

        public async Task<(List<RtcConjuSmk> RtcConjuSmk, List<RtcConju> rtcConju)> ObterRtcConjuSmkRtcConju(int rtcConjuId)
        {
            // The inner join keeps an smk row only when its parent is active ("S"), has
            // `RtcConjuDentes` "P" and matches the id. A parent that fails any test yields an
            // empty list.
            var rtcConjuSmk = await _context.RtcConjuSmks
                .Join(_context.RtcConjus,
                      rtcSmk => rtcSmk.RtcConjuId,
                      rtc => rtc.RtcConjuId,
                      (rtcSmk, rtc) => new { rtcSmk, rtc })
                .Where(x => x.rtc.RtcConjuAtivo == "S" &&
                            x.rtc.RtcConjuDentes == "P" &&
                            x.rtc.RtcConjuId == rtcConjuId)
                .Select(x => x.rtcSmk)
                .AsNoTracking()
                .ToListAsync();

            // The parent rows ignore the active and "P" tests, so the caller can get the parent
            // even when the first list is empty.
            var rtcConju = await _context.RtcConjus
                .Where(x => x.RtcConjuId == rtcConjuId)
                .AsNoTracking()
                .ToListAsync();

            return (rtcConjuSmk, rtcConju);
        }

        public async Task<List<RtcConjuSmk>> ObterRtcConjuSmk(int rtcConjuId)
        {
            // This is the same query as the first list of `ObterRtcConjuSmkRtcConju`, without
            // loading the parent rows.
            return await _context.RtcConjuSmks
                .Join(_context.RtcConjus,
                      rtcSmk => rtcSmk.RtcConjuId,
                      rtc => rtc.RtcConjuId,
                      (rtcSmk, rtc) => new { rtcSmk, rtc })
                .Where(x => x.rtc.RtcConjuAtivo == "S" &&
                            x.rtc.RtcConjuDentes == "P" &&
                            x.rtc.RtcConjuId == rtcConjuId)
                .Select(x => x.rtcSmk)
                .AsNoTracking()
                .ToListAsync();
        }


        public async Task<(List<RestricaoSmk1>, List<RestricaoSmk2>)> ObterRestricoesSmk1Smk2(DTOOdontoPlano plano)
        {
            // The inner join drops restrictions that have no part row with a local above zero and
            // an active flag.
            var restricoes1 = await _context.RestricaoSmk1s
                .Join(_context.RtcConjuPrts,
                      r1 => r1.RtcConjuId,
                      prt => prt.RtcConjuId,
                      (r1, prt) => new { r1, prt })
                .Where(x => x.r1.RtcConjuSmk == plano.SmkCod &&
                            x.prt.RtcConjuLocal > 0 &&
                            x.prt.RtcConjuAtivo == "S")
                .Select(x => x.r1)
                .AsNoTracking()
                .ToListAsync();

            // Same filters as restricoes1; both lists share the same join duplication.
            var restricoes2 = await _context.RestricaoSmk2s
                .Join(_context.RtcConjuPrts,
                      r2 => r2.RtcConjuId,
                      prt => prt.RtcConjuId,
                      (r2, prt) => new { r2, prt })
                .Where(x => x.r2.RtcConjuSmk == plano.SmkCod &&
                            x.prt.RtcConjuLocal > 0 &&
                            x.prt.RtcConjuAtivo == "S")
                .Select(x => x.r2)
                .AsNoTracking()
                .ToListAsync();

            // Each query is awaited before the next starts, because one DbContext cannot run two
            // queries concurrently.
            return (restricoes1, restricoes2);
        }

    }
}
