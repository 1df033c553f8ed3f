/*
 * Reads active restriction and set rows from the odonto database for a DTOOdontoPlano. Each method
 * creates its own context from the injected factory, runs one filtered LINQ query (or two for the
 * set lookups), materializes the results with ToList and then disposes the context. The factory
 * field is the only state the calls share, so they can run in any order. The restriction lookups
 * match the plan's SmkCod, OdontoSetor and OgpCod on active rows and then narrow by one scope
 * column. The set lookups join link rows to set rows and return both sides as a tuple.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.DTO.Extensions;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.Service;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        /// <summary>
        /// Holds a factory rather than a context, so every query gets a fresh, short-lived context.
        /// </summary>
        private readonly IDbContextFactory<SmartDbOdontoContext> _smartDbOdontoContext;

        public BLLRegrasOdontograma(IDbContextFactory<SmartDbOdontoContext> odontoContextFactory, RTF rtf,
            IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService,
            IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext,
            SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart,
                                serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbOdontoContext = odontoContextFactory;
        }

        #region DentesRestricao
        /// <summary>
        /// Returns active restriction rows matching the plan's SmkCod, OdontoSetor and OgpCod whose
        /// RtcDentes is "P"; an empty list means no such rows.
        /// </summary>
        public List<Database.Models.RtcLan> BuscaDenteRestricao(DTOOdontoPlano plano)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                // ToList runs inside the using block, so the query executes before the context is
                // disposed and the caller gets fully loaded rows.
                return db.RtcLans.Where(RtcLan => RtcLan.RtcSmk == plano.SmkCod && RtcLan.RctUnidade == plano.OdontoSetor &&
                RtcLan.RtcOgpId == plano.OgpCod && RtcLan.RtcAtivo == "S" && RtcLan.RtcDentes == "P").ToList();
            }
        }
        /// <summary>
        /// Same plan match as BuscaDenteRestricao, but keeps rows that have an RtcArcada value
        /// other than 3; a row with RtcArcada null or 3 is left out.
        /// </summary>
        public List<Database.Models.RtcLan> BuscaArcadaRestricao(DTOOdontoPlano plano)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                return db.RtcLans.Where(RtcLan => RtcLan.RtcSmk == plano.SmkCod && RtcLan.RctUnidade == plano.OdontoSetor &&
                RtcLan.RtcOgpId == plano.OgpCod && RtcLan.RtcAtivo == "S" && RtcLan.RtcArcada != null && RtcLan.RtcArcada != 3).ToList();
            }
        }
        /// <summary>
        /// Keeps rows that have an RtcHemiarco value other than 5; a row with RtcHemiarco null or 5
        /// is not returned.
        /// </summary>
        public List<Database.Models.RtcLan> BuscaHemiarcoRestricao(DTOOdontoPlano plano)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                return db.RtcLans.Where(RtcLan => RtcLan.RtcSmk == plano.SmkCod && RtcLan.RctUnidade == plano.OdontoSetor &&
                RtcLan.RtcOgpId == plano.OgpCod && RtcLan.RtcAtivo == "S" && RtcLan.RtcHemiarco != null && RtcLan.RtcHemiarco != 5).ToList();
            }
        }
        /// <summary>
        /// Keeps rows that have an RtcSextante value other than 7; a row with RtcSextante null or 7
        /// is not returned.
        /// </summary>
        public List<Database.Models.RtcLan> BuscaSextanteRestricao(DTOOdontoPlano plano)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                return db.RtcLans.Where(RtcLan => RtcLan.RtcSmk == plano.SmkCod && RtcLan.RctUnidade == plano.OdontoSetor &&
                RtcLan.RtcOgpId == plano.OgpCod && RtcLan.RtcAtivo == "S" && RtcLan.RtcSextante != null && RtcLan.RtcSextante != 7).ToList();
            }
        }
        /// <summary>
        /// Narrows by RtcLocal equal to the plan's OdontoLocalCod instead of by a tooth or region
        /// column.
        /// </summary>
        public List<Database.Models.RtcLan> BuscaLocalRestricao(DTOOdontoPlano plano)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                return db.RtcLans.Where(RtcLan => RtcLan.RtcSmk == plano.SmkCod && RtcLan.RctUnidade == plano.OdontoSetor &&
                RtcLan.RtcOgpId == plano.OgpCod && RtcLan.RtcAtivo == "S" && RtcLan.RtcLocal == plano.OdontoLocalCod).ToList();
            }
        }
        #region ConjuntoDentes
        /// <summary>
        /// The plano argument is not used in either query, so the result covers every active set
        /// with RtcConjuDentes "P". Each list has one entry per joined pair, so a set with three
        /// link rows appears three times in the second list.
        /// </summary>
        public (List<Database.Models.RtcConjuSmk>, List<Database.Models.RtcConju>) DenteConjunto(DTOOdontoPlano plano)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                return (
                db.RtcConjuSmks.Join(db.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId, (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                        .Where(h => (h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuDentes == "P")).Select(h => h.RtcConjuSmk).ToList(),

                db.RtcConjuSmks.Join(db.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId, (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                        .Where(h => (h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuDentes == "P")).Select(h => h.RtcConju).ToList());

            }
        }
        #endregion
        #region ConjuntoArcada
        /// <summary>
        /// Same shape as DenteConjunto, but keeps active sets that have an RtcConjuArcada value
        /// other than 3. The plano argument is again not used in the filter.
        /// </summary>
        public (List<Database.Models.RtcConjuSmk>, List<Database.Models.RtcConju>) ArcadaConjunto(DTOOdontoPlano plano)
        {
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                return (
                db.RtcConjuSmks.Join(db.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId, (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                        .Where(h => (h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuArcada != null && h.RtcConju.RtcConjuArcada != 3)).Select(h => h.RtcConjuSmk).ToList(),

                db.RtcConjuSmks.Join(db.RtcConjus, RtcConjuSmk => RtcConjuSmk.RtcConjuId, RtcConju => RtcConju.RtcConjuId, (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                        .Where(h => (h.RtcConju.RtcConjuAtivo == "S" && h.RtcConju.RtcConjuArcada != null && h.RtcConju.RtcConjuArcada != 3)).Select(h => h.RtcConju).ToList());

            }
        }
        #endregion

        #endregion
    }
}
