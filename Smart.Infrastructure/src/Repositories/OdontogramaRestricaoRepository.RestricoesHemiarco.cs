/*
 * Loads restriction rows for odontogram planning by joining each restriction table to its set
 * table on RtcConjuId. It keeps only sets marked active "S" whose hemiarco is not 5. One method
 * filters two restriction kinds by the plan's SmkCod. The other takes no input and loads every
 * qualifying set-to-smk link along with its set.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
    {
        /// <summary>
        /// Runs two queries one after another on the shared _context. A restriction row comes back
        /// once for each matching active part row, so the lists can hold duplicates.
        /// </summary>
        private async Task<(
            List<RestricaoSmk1>,
            List<RestricaoSmk2>
        )> ObterRestricoesSmk1e2PorSmkCodAsync(DTOOdontoPlano plano)
        {
            // Because of AsNoTracking, edits made to these entities are not saved by a later
            // SaveChanges on this context.
            var smk1Restricoes = await _context.RestricaoSmk1s
                .Join(
                    _context.RtcConjuPrts,
                    r1 => r1.RtcConjuId,
                    prt => prt.RtcConjuId,
                    (r1, prt) => new { r1, prt }
                )
                .Where(x =>
                    x.r1.RtcConjuSmk == plano.SmkCod &&
                    x.prt.RtcConjuHemiarco != 5 &&
                    x.prt.RtcConjuAtivo == "S"
                )
                .Select(x => x.r1)
                .AsNoTracking()
                .ToListAsync();

            var smk2Restricoes = await _context.RestricaoSmk2s
                .Join(
                    _context.RtcConjuPrts,
                    r2 => r2.RtcConjuId,
                    prt => prt.RtcConjuId,
                    (r2, prt) => new { r2, prt }
                )
                .Where(x =>
                    x.r2.RtcConjuSmk == plano.SmkCod &&
                    x.prt.RtcConjuHemiarco != 5 &&
                    x.prt.RtcConjuAtivo == "S"
                )
                .Select(x => x.r2)
                .AsNoTracking()
                .ToListAsync();

            return (smk1Restricoes, smk2Restricoes);
        }

        public async Task<(
            List<RtcConjuSmk>,
            List<RtcConju>
        )> ObterRestricoesRttAsync()
        {
            // Both queries use the same join and filter and differ only in what they project. A
            // set appears in the second list once for each smk link it has.
            var rttConjuntoSmks = await _context.RtcConjuSmks
                .Join(
                    _context.RtcConjus,
                    rtcSmk => rtcSmk.RtcConjuId,
                    rtc => rtc.RtcConjuId,
                    (rtcSmk, rtc) => new { rtcSmk, rtc }
                )
                .Where(x =>
                    x.rtc.RtcConjuAtivo == "S" &&
                    x.rtc.RtcConjuHemiarco != null &&
                    x.rtc.RtcConjuHemiarco != 5
                )
                .Select(x => x.rtcSmk)
                .AsNoTracking()
                .ToListAsync();

            var rttConjuntos = await _context.RtcConjuSmks
                .Join(
                    _context.RtcConjus,
                    rtcSmk => rtcSmk.RtcConjuId,
                    rtc => rtc.RtcConjuId,
                    (rtcSmk, rtc) => new { rtcSmk, rtc }
                )
                .Where(x =>
                    x.rtc.RtcConjuAtivo == "S" &&
                    x.rtc.RtcConjuHemiarco != null &&
                    x.rtc.RtcConjuHemiarco != 5
                )
                .Select(x => x.rtc)
                .AsNoTracking()
                .ToListAsync();

            return (rttConjuntoSmks, rttConjuntos);
        }
    }
}
