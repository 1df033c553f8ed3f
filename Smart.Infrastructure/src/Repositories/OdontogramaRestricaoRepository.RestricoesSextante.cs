/*
 * Loads odontogram restriction rows through the shared Entity Framework Core `_context` without
 * tracking them. Each query keeps only rows marked active ("S") and excludes sextant 7.
 * `BuscarRestricoesPorPlanoAsync` fetches both restriction tables for one plan code.
 * `CarregarCacheGeralAsync` returns each side of the same join, across all plans.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
    {
        public async Task<(List<RestricaoSmk1> restricoesA, List<RestricaoSmk2> restricoesB)> BuscarRestricoesPorPlanoAsync(DTOOdontoPlano plano)
        {
            // Awaited before the next query starts, because one DbContext cannot run two
            // operations at once. The join can return a restriction once for every matching
            // `RtcConjuPrts` row, so a list can hold the same restriction more than once.
            var restricoesA = await _context.RestricaoSmk1s
                .Join(_context.RtcConjuPrts,
                    r1 => r1.RtcConjuId,
                    prt => prt.RtcConjuId,
                    (r1, prt) => new { r1, prt })
                .Where(x => x.r1.RtcConjuSmk == plano.SmkCod
                    && x.prt.RtcConjuSextante != 7
                    && x.prt.RtcConjuAtivo == "S")
                .Select(x => x.r1)
                .AsNoTracking()
                .ToListAsync();

            var restricoesB = await _context.RestricaoSmk2s
                .Join(_context.RtcConjuPrts,
                    r2 => r2.RtcConjuId,
                    prt => prt.RtcConjuId,
                    (r2, prt) => new { r2, prt })
                .Where(x => x.r2.RtcConjuSmk == plano.SmkCod
                    && x.prt.RtcConjuSextante != 7
                    && x.prt.RtcConjuAtivo == "S")
                .Select(x => x.r2)
                .AsNoTracking()
                .ToListAsync();

            return (restricoesA, restricoesB);
        }

        /// <summary>
        /// Neither query orders its rows. An `RtcConju` linked from several `RtcConjuSmk` rows
        /// appears once per link in `conju`.
        /// </summary>
        public async Task<(List<RtcConjuSmk> conjuSmk, List<RtcConju> conju)> CarregarCacheGeralAsync()
        {
            var conjuSmk = await _context.RtcConjuSmks
                .Join(_context.RtcConjus,
                    rtcSmk => rtcSmk.RtcConjuId,
                    rtc => rtc.RtcConjuId,
                    (rtcSmk, rtc) => new { rtcSmk, rtc })
                .Where(x => x.rtc.RtcConjuAtivo == "S"
                    && x.rtc.RtcConjuSextante != null
                    && x.rtc.RtcConjuSextante != 7)
                .Select(x => x.rtcSmk)
                .AsNoTracking()
                .ToListAsync();

            var conju = await _context.RtcConjuSmks
                .Join(_context.RtcConjus,
                    rtcSmk => rtcSmk.RtcConjuId,
                    rtc => rtc.RtcConjuId,
                    (rtcSmk, rtc) => new { rtcSmk, rtc })
                .Where(x => x.rtc.RtcConjuAtivo == "S"
                    && x.rtc.RtcConjuSextante != null
                    && x.rtc.RtcConjuSextante != 7)
                .Select(x => x.rtc)
                .AsNoTracking()
                .ToListAsync();

            return (conjuSmk, conju);
        }
    }
}
