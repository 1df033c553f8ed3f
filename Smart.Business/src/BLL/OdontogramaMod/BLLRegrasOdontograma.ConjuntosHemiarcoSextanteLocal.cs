/*
 * Loads active rule sets together with their linked RtcConjuSmk rows, filtered by one of three
 * location fields: hemiarch, sextant or local. Each public method opens its own context from the
 * factory and runs the same inner join on RtcConjuId twice with an identical filter. It returns
 * the joined-side rows and the set rows as a tuple. No state is shared between calls, so the
 * methods can be called in any order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using Smart.Business.Common;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.Sistema;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Database.Models.DTO;
using Smart.Database.Models.Sistema;
using Syncfusion.DocIO.DLS;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {

        /// <summary>
        /// Keeps only sets marked active with "S" whose RtcConjuHemiarco is set and is not 5; a set
        /// with no RtcConjuSmk row is dropped by the inner join.
        /// </summary>
        public (List<RtcConjuSmk>, List<RtcConju>) HemiarcoConjunto(DTOOdontoPlano plano)
        {
            using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
            {
                // Each join pair yields one entry, so a set with several RtcConjuSmk rows appears
                // that many times in the second list. ToList runs the query before the context is
                // disposed, because a deferred query would fail once the using block ends.
                List<RtcConjuSmk> conjuSmk = context.RtcConjuSmks.Join(context.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId, 
                    (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                    .Where(h => h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuHemiarco != null && h.RtcConju.RtcConjuHemiarco != 5)
                    .Select(h => h.RtcConjuSmk).ToList();

                List<RtcConju> conju = context.RtcConjuSmks.Join(context.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId, 
                    (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                    .Where(h => h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuHemiarco != null && h.RtcConju.RtcConjuHemiarco != 5)
                    .Select(h => h.RtcConju).ToList();

                return (conjuSmk, conju);
            }
        }

        /// <summary>
        /// Follows the same pattern as HemiarcoConjunto, but filters on RtcConjuSextante being set
        /// and not 7.
        /// </summary>
        public (List<RtcConjuSmk>, List<RtcConju>) SextanteConjunto(DTOOdontoPlano plano)
        {
            using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
            {
                List<RtcConjuSmk> conjuSmk = context.RtcConjuSmks.Join(context.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId,
                    (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                    .Where(h => h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuSextante != null && h.RtcConju.RtcConjuSextante != 7)
                    .Select(h => h.RtcConjuSmk).ToList();

                List<RtcConju> conju = context.RtcConjuSmks.Join(context.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId, 
                    (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                    .Where(h => h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuSextante != null && h.RtcConju.RtcConjuSextante != 7)
                    .Select(h => h.RtcConju).ToList();

                return (conjuSmk, conju);
            }
        }

        /// <summary>
        /// Filters on RtcConjuLocal being greater than zero, so a zero or negative value (or a
        /// null, if the column allows one) excludes the row.
        /// </summary>
        public (List<RtcConjuSmk>, List<RtcConju>) LocalConjunto(DTOOdontoPlano plano)
        {

            using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
            {
                List<RtcConjuSmk> conjuSmk = context.RtcConjuSmks.Join(context.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId,
                    (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                    .Where(h => h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuLocal > 0)
                    .Select(h => h.RtcConjuSmk).ToList();

                List<RtcConju> conju = context.RtcConjuSmks.Join(context.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId,
                    (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                    .Where(h => h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuLocal > 0)
                    .Select(h => h.RtcConju).ToList();

                return (conjuSmk, conju);
            }
        }

    }
}
