/*
 * Counts plan rows in OdontoPlanos for one OdontoCod, narrowed by tooth or hemiarch, SMK code or
 * code set, optional PSV and an inclusive date window. Each method starts from a join query,
 * appends Where clauses only for the options a caller supplies, and runs everything as a single
 * CountAsync against the database. The date window checks either the execution-start timestamp or
 * the execution timestamp, never both in one call, except in CountExecucoesPlanoDenteAsync, which
 * can apply both. All methods read through the _context shared with the rest of the partial class.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
    {
        /// <summary>
        /// Counts a patient's plans on one tooth whose SmkCod is one of the codes of
        /// rtcConjuSmk, optionally kept to one PSV or to every other PSV, within an inclusive date
        /// range.
        /// </summary>
        public async Task<int> CountExecucoesPlanoConjuntoDenteAsync(
          int odontoDenteCod,
          string rtcConjuSmk,
          int odontoCod,
          int? psvCod,
          DateTime dataInicio,
          DateTime dataFim,
          bool filtrarPsvDiferente,
          bool usarInicioExecucao)
        {
            // BASE: planos que pertencem ao dente e SMK
            var baseQuery = from plano in _context.OdontoPlanos
                            join odonto in _context.Odontos
                                on plano.OdontoCod equals odonto.OdontoCod
                            where
                                plano.DenteCod == odontoDenteCod &&
                                separarCodigosSmk(rtcConjuSmk).Contains(plano.SmkCod) &&
                                odonto.OdontoCod == odontoCod
                            select plano;

            // --------- PSV (filtrar igual / filtrar diferente) ----------
            if (psvCod.HasValue)
            {
                // With filtrarPsvDiferente true the PSV test is inverted: for psvCod 5, plans with
                // PSV 3 or 7 are counted and PSV 5 is excluded. When psvCod is null, neither test
                // is applied and the flag has no effect.
                if (filtrarPsvDiferente)
                    baseQuery = baseQuery.Where(p => p.PsvCod != psvCod.Value);
                else
                    baseQuery = baseQuery.Where(p => p.PsvCod == psvCod.Value);
            }

            // --------- INTERVALO DE DATAS ----------
            if (usarInicioExecucao)
            {
                // Both bounds are inclusive. If dataFim is at midnight, a plan started later that
                // same day falls outside the window.
                baseQuery = baseQuery.Where(p =>
                    p.PlanoDthrInicioExecucao >= dataInicio &&
                    p.PlanoDthrInicioExecucao <= dataFim);
            }
            else
            {
                // Same inclusive window, but applied to the execution timestamp instead of the
                // start timestamp.
                baseQuery = baseQuery.Where(p =>
                    p.PlanoDthrExecucao >= dataInicio &&
                    p.PlanoDthrExecucao <= dataFim);
            }

            // Nothing reaches the database until this line. The earlier Where calls only compose
            // the query, so the PSV and date filters run in the same SQL statement.
            return await baseQuery.AsNoTracking().CountAsync();
        }

        /// <summary>
        /// Matches a single SmkCod by equality instead of a code set. Each date window applies only
        /// when both of its bounds are given: for example, dataInicioExecucao set with
        /// dataFimExecucao null skips the execution-date filter entirely. When both windows are
        /// supplied, a plan must fall inside both.
        /// </summary>
        public async Task<int> CountExecucoesPlanoDenteAsync(
          int odontoDenteCod,
          string smkCod,
          int odontoCod,
          int? psvCod,
          DateTime? dataInicioInicioExecucao,
          DateTime? dataFimInicioExecucao,
          DateTime? dataInicioExecucao,
          DateTime? dataFimExecucao)
        {
            // BASE: planos que pertencem ao dente e SMK
            var baseQuery = from plano in _context.OdontoPlanos
                            join odonto in _context.Odontos
                                on plano.OdontoCod equals odonto.OdontoCod
                            where
                                plano.DenteCod == odontoDenteCod &&
                                plano.SmkCod == smkCod &&
                                odonto.OdontoCod == odontoCod
                            select plano;

            // --------- PSV ----------
            if (psvCod.HasValue)
            {
                // No inverted-PSV option exists here. A non-null psvCod always keeps only plans
                // with that exact PSV.
                baseQuery = baseQuery.Where(p => p.PsvCod == psvCod.Value);
            }

            // --------- INTERVALO DE DATAS (início da execução) ----------
            if (dataInicioInicioExecucao.HasValue && dataFimInicioExecucao.HasValue)
            {
                // This window and the next are independent. Passing all four dates ANDs them, so a
                // plan needs its start time in the first range and its execution time in the
                // second.
                baseQuery = baseQuery.Where(p =>
                    p.PlanoDthrInicioExecucao >= dataInicioInicioExecucao.Value &&
                    p.PlanoDthrInicioExecucao <= dataFimInicioExecucao.Value);
            }

            // --------- INTERVALO DE DATAS (execução) ----------
            if (dataInicioExecucao.HasValue && dataFimExecucao.HasValue)
            {
                // When no dates are supplied, the count covers every plan on the tooth with this
                // SmkCod, regardless of time.
                baseQuery = baseQuery.Where(p =>
                    p.PlanoDthrExecucao >= dataInicioExecucao.Value &&
                    p.PlanoDthrExecucao <= dataFimExecucao.Value);
            }

            // Runs the composed query once and returns the number of matching rows.
            return await baseQuery.AsNoTracking().CountAsync();
        }

        /// <summary>
        /// Works per hemiarch rather than per tooth. With bloquear true, listaSmk acts as an
        /// exclusion list: plans whose code is listed are dropped and all others are counted. With
        /// bloquear false, only listed codes count.
        /// </summary>
        public async Task<int> CountExecucoesPlanoSmkAsync(
            int? hemiarcoCod,
            string listaSmk,
            int odontoCod,
            int? odontoHemiarcoCod,
            int? psvCod,
            DateTime dataInicio,
            DateTime dataFim,
            bool bloquear,
            bool usarInicioExecucao)
        {
            // The join pairs each plan with hemiarch rows of the same OdontoCod. The
            // OdontoHemiarcoCod equality then keeps only the hemiarch row the plan belongs to, and
            // that row must carry the requested hemiarcoCod.
            var baseQuery = from plano in _context.OdontoPlanos
                            join hemiarco in _context.OdontoHemiarcos 
                                on plano.OdontoCod equals hemiarco.OdontoCod
                            where
                                plano.OdontoCod == odontoCod &&
                                plano.OdontoHemiarcoCod == hemiarco.OdontoHemiarcoCod &&
                                plano.OdontoHemiarcoCod == odontoHemiarcoCod &&
                                hemiarco.HemiarcoCod == hemiarcoCod
                            select plano;

            // --------- SMK (no plano) ----------
            if (!string.IsNullOrEmpty(listaSmk))
            {
                // Each plan's SmkCod counts as listed when it is one of listaSmk's comma-separated
                // codes, and the filter is skipped entirely when listaSmk is null or empty.
                if (bloquear)
                    baseQuery = baseQuery.Where(p => !separarCodigosSmk(listaSmk).Contains(p.SmkCod));
                else
                    baseQuery = baseQuery.Where(p => separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            }

            // --------- PSV ----------
            if (psvCod.HasValue)
            {
                // Only exact PSV matching is available here; no different-PSV mode is offered.
                baseQuery = baseQuery.Where(p => p.PsvCod == psvCod.Value);
            }

            // --------- Intervalo de datas ----------
            if (usarInicioExecucao)
            {
                // Inclusive range on the execution-start timestamp, chosen when usarInicioExecucao
                // is true.
                baseQuery = baseQuery.Where(p =>
                    p.PlanoDthrInicioExecucao >= dataInicio &&
                    p.PlanoDthrInicioExecucao <= dataFim);
            }
            else
            {
                // Inclusive range on the execution timestamp, used when usarInicioExecucao is
                // false.
                baseQuery = baseQuery.Where(p =>
                    p.PlanoDthrExecucao >= dataInicio &&
                    p.PlanoDthrExecucao <= dataFim);
            }

            // Executes the hemiarch query once and returns the row count.
            return await baseQuery.AsNoTracking().CountAsync();
        }

        /// <summary>
        /// Mirrors CountExecucoesPlanoConjuntoDenteAsync but selects plans by OdontoHemiarcoCod
        /// instead of DenteCod. The SMK set, PSV and date options behave the same way.
        /// </summary>
        public async Task<int> CountExecucoesPlanoConjuntoAsync(
          int odontoHemiarcoCod,
          string rtcConjuSmk,
          int odontoCod,
          int? psvCod,
          DateTime dataInicio,
          DateTime dataFim,
          bool filtrarPsvDiferente,
          bool usarInicioExecucao)
        {
            // BASE: planos que pertencem ao hemiarco e SMK
            var baseQuery = from plano in _context.OdontoPlanos
                            join odonto in _context.Odontos
                                on plano.OdontoCod equals odonto.OdontoCod
                            where
                                plano.OdontoHemiarcoCod == odontoHemiarcoCod &&
                                separarCodigosSmk(rtcConjuSmk).Contains(plano.SmkCod) &&
                                odonto.OdontoCod == odontoCod
                            select plano;

            // --------- PSV (filtrar igual / filtrar diferente) ----------
            if (psvCod.HasValue)
            {
                // As in the tooth version, a null psvCod disables both PSV branches.
                if (filtrarPsvDiferente)
                    baseQuery = baseQuery.Where(p => p.PsvCod != psvCod.Value);
                else
                    baseQuery = baseQuery.Where(p => p.PsvCod == psvCod.Value);
            }

            // --------- INTERVALO DE DATAS ----------
            if (usarInicioExecucao)
            {
                // Inclusive window on the execution-start timestamp.
                baseQuery = baseQuery.Where(p =>
                    p.PlanoDthrInicioExecucao >= dataInicio &&
                    p.PlanoDthrInicioExecucao <= dataFim);
            }
            else
            {
                // Inclusive window on the execution timestamp.
                baseQuery = baseQuery.Where(p =>
                    p.PlanoDthrExecucao >= dataInicio &&
                    p.PlanoDthrExecucao <= dataFim);
            }

            // Returns the count of hemiarch plans in the set that pass the PSV and date filters.
            return await baseQuery.AsNoTracking().CountAsync();
        }

    }
}
