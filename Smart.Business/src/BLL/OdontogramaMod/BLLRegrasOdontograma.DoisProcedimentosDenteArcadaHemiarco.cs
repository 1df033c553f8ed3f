/*
 * Loads, for the SmkCod in a plan, the restriction rows of two kinds whose linked RtcConjuPrt row
 * is active and passes one extra filter. All three methods run the same pair of queries and differ
 * only in that filter: DCDoisProcedimentos needs RtcConjuDentes equal to "P", ACDoisProcedimentos
 * needs RtcConjuArcada other than 3, and HCDoisProcedimentos needs RtcConjuHemiarco other than 5.
 * No state is shared between calls, since each method opens and disposes its own context, so they
 * can be called in any order.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.Pagination;
using Smart.Database.Context;
using Smart.Database.Models;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        /// <summary>
        /// Returns both lists as a named tuple, and either list is empty rather than null when no
        /// row matches.
        /// </summary>
        public (List<RestricaoSmk1> lstBlqsmk1, List<RestricaoSmk2> lstBlqsmk2) DCDoisProcedimentos(DTOOdontoPlano plano)
        {
            // The factory gives a new context for this call only, and it is disposed when the
            // block ends.
            using (SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext())
            {
                // The inner join keeps only restrictions whose RtcConjuId has a matching
                // RtcConjuPrt row, and yields one copy per matching row that passes the filter. If
                // two active rows with RtcConjuDentes "P" share one RtcConjuId, that restriction
                // appears twice in the list.
                var lstBlqsmk1 = ctx.RestricaoSmk1s
                        .Join(ctx.RtcConjuPrts,
                            RestricaoSmk1 => RestricaoSmk1.RtcConjuId,
                            RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                            (RestricaoSmk1, RtcConjuPrt) => new { RestricaoSmk1, RtcConjuPrt })
                        .Where(h => h.RestricaoSmk1.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuDentes == "P" && h.RtcConjuPrt.RtcConjuAtivo == "S")
                        .Select(h => h.RestricaoSmk1)
                        .ToList();

                // This query uses the same join and filter as the one above, applied to the second
                // restriction table.
                var lstBlqsmk2 = ctx.RestricaoSmk2s
                        .Join(ctx.RtcConjuPrts,
                            RestricaoSmk2 => RestricaoSmk2.RtcConjuId,
                            RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                            (RestricaoSmk2, RtcConjuPrt) => new { RestricaoSmk2, RtcConjuPrt })
                        .Where(h => h.RestricaoSmk2.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuDentes == "P" && h.RtcConjuPrt.RtcConjuAtivo == "S")
                        .Select(h => h.RestricaoSmk2)
                        .ToList();

                // Both ToList calls have already run their queries, so the lists stay usable after
                // the context is disposed.
                return (lstBlqsmk1, lstBlqsmk2);
            }
        }

        /// <summary>
        /// This method has the same shape as DCDoisProcedimentos, and only the RtcConjuArcada test
        /// differs.
        /// </summary>
        public (List<RestricaoSmk1> lstBlqsmk1, List<RestricaoSmk2> lstBlqsmk2) ACDoisProcedimentos(DTOOdontoPlano plano)
        {
            using (SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext())
            {
                // Any active part row whose RtcConjuArcada is not 3 passes, so RtcConjuDentes
                // plays no part in this filter.
                var lstBlqsmk1 = ctx.RestricaoSmk1s
                        .Join(ctx.RtcConjuPrts,
                            RestricaoSmk1 => RestricaoSmk1.RtcConjuId,
                            RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                            (RestricaoSmk1, RtcConjuPrt) => new { RestricaoSmk1, RtcConjuPrt })
                        .Where(h => h.RestricaoSmk1.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuArcada != 3 && h.RtcConjuPrt.RtcConjuAtivo == "S")
                        .Select(h => h.RestricaoSmk1)
                        .ToList();

                var lstBlqsmk2 = ctx.RestricaoSmk2s
                        .Join(ctx.RtcConjuPrts,
                            RestricaoSmk2 => RestricaoSmk2.RtcConjuId,
                            RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                            (RestricaoSmk2, RtcConjuPrt) => new { RestricaoSmk2, RtcConjuPrt })
                        .Where(h => h.RestricaoSmk2.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuArcada != 3 && h.RtcConjuPrt.RtcConjuAtivo == "S")
                        .Select(h => h.RestricaoSmk2)
                        .ToList();

                return (lstBlqsmk1, lstBlqsmk2);
            }
        }

        /// <summary>
        /// This method has the same shape again, but it filters on RtcConjuHemiarco.
        /// </summary>
        public (List<RestricaoSmk1> lstBlqsmk1, List<RestricaoSmk2> lstBlqsmk2) HCDoisProcedimentos(DTOOdontoPlano plano)
        {
            using (SmartDbOdontoContext ctx = _smartDbOdontoContext.CreateDbContext())
            {
                // Part rows with RtcConjuHemiarco equal to 5 are dropped, and the join can still
                // repeat a restriction once for each part row that passes.
                var lstBlqsmk1 = ctx.RestricaoSmk1s
                        .Join(ctx.RtcConjuPrts,
                            RestricaoSmk1 => RestricaoSmk1.RtcConjuId,
                            RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                            (RestricaoSmk1, RtcConjuPrt) => new { RestricaoSmk1, RtcConjuPrt })
                        .Where(h => h.RestricaoSmk1.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuHemiarco != 5 && h.RtcConjuPrt.RtcConjuAtivo == "S")
                        .Select(h => h.RestricaoSmk1)
                        .ToList();

                var lstBlqsmk2 = ctx.RestricaoSmk2s
                        .Join(ctx.RtcConjuPrts,
                            RestricaoSmk2 => RestricaoSmk2.RtcConjuId,
                            RtcConjuPrt => RtcConjuPrt.RtcConjuId,
                            (RestricaoSmk2, RtcConjuPrt) => new { RestricaoSmk2, RtcConjuPrt })
                        .Where(h => h.RestricaoSmk2.RtcConjuSmk == plano.SmkCod && h.RtcConjuPrt.RtcConjuHemiarco != 5 && h.RtcConjuPrt.RtcConjuAtivo == "S")
                        .Select(h => h.RestricaoSmk2)
                        .ToList();

                return (lstBlqsmk1, lstBlqsmk2);
            }
        }

    }
}
