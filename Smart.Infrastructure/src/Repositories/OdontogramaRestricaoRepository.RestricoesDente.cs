/*
 * Reads restriction data from the EF Core context with tracking off, so the returned entities are
 * read-only snapshots. One method returns the SMK rows of a single active set marked "P". The
 * other returns two lists of restriction rows that match the plan's SmkCod, each kept only where
 * it joins to an active "P" part.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
    {
        /// <summary>
        /// The join serves only as a filter, so an inactive, non-"P" or unknown id yields an empty
        /// list.
        /// </summary>
        public async Task<List<RtcConjuSmk>> BuscarSmkConjuAsync(int rtcConjuId)
        {
            return await (
                from rtcSmk in _context.RtcConjuSmks.AsNoTracking()
                join rtc in _context.RtcConjus on rtcSmk.RtcConjuId equals rtc.RtcConjuId
                where rtc.RtcConjuAtivo == "S"
                      && rtc.RtcConjuDentes == "P"
                      && rtc.RtcConjuId == rtcConjuId
                select rtcSmk
            ).ToListAsync();
        }

        /// <summary>
        /// Each restriction row appears once for every matching active "P" part row, since the join
        /// has no Distinct.
        /// </summary>
        public async Task<(List<RestricaoSmk1> r1, List<RestricaoSmk2> r2)> BuscarRestricaoSmkConjuAsync(DTOOdontoPlano plano)
        {
            // 1) Carrega as restrições filtradas pelo SmkCod do plano e dentes "P"
            var restricoes1 = await (
                from r1 in _context.RestricaoSmk1s.AsNoTracking()
                join prt in _context.RtcConjuPrts on r1.RtcConjuId equals prt.RtcConjuId
                where r1.RtcConjuSmk == plano.SmkCod

                       &&  prt.RtcConjuDentes == "P"
                       && prt.RtcConjuAtivo == "S"
                       

                select r1

            ).ToListAsync();

            // This query starts only after the first completes, because one DbContext does not
            // allow concurrent operations.
            var restricoes2 = await (
               from r2 in _context.RestricaoSmk2s.AsNoTracking()
               join prt in _context.RtcConjuPrts on r2.RtcConjuId equals prt.RtcConjuId
               where r2.RtcConjuSmk == plano.SmkCod

                     && prt.RtcConjuDentes == "P"
                     && prt.RtcConjuAtivo == "S"
                     
               select r2


           ).ToListAsync();
            return (restricoes1, restricoes2);
        }
    }
}
