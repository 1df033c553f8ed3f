using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    /// <summary>
    /// Implementação do repositório de verificação de restrição de odontograma.
    /// </summary>
    public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
    {
        /// <inheritdoc />
        public virtual async Task<int> CountPlanosPorHemiarcoSmkRangeDataAsync(
            int odontoHemiarcoCod,
            string rtcConjuSmk,
            int odontoCod,
            int? psvCod = null,
            bool filtrarPsvDiferente = false,
            bool usarInicioExecucao = false,
            DateTime dataInicio = default,
            DateTime dataFim = default)
        {
            // A plan counts when its SmkCod is one of the comma-separated entries of rtcConjuSmk.
            // For example, with rtcConjuSmk "1020,3040", a plan with SmkCod "1020" matches and one
            // with "30" does not.
            var smksConju = separarCodigosSmk(rtcConjuSmk);
            var query = from OdontoPlano in _context.OdontoPlanos
                        join Odonto in _context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                        where OdontoPlano.OdontoHemiarcoCod == odontoHemiarcoCod
                              && smksConju.Contains(OdontoPlano.SmkCod)
                              && Odonto.OdontoCod == odontoCod
                        select OdontoPlano;

            if (psvCod.HasValue)
            {
                // When filtrarPsvDiferente is true, the status acts as an exclusion: every plan
                // except those with this PsvCod is counted. With no psvCod, the flag has no
                // effect.
                query = filtrarPsvDiferente
                    ? query.Where(p => p.PsvCod != psvCod.Value)
                    : query.Where(p => p.PsvCod == psvCod.Value);
            }

            // The window is always applied, and both ends are inclusive. With default parameters
            // both bounds are DateTime.MinValue, so only plans dated exactly at that value match.
            // Callers need to pass both dates.
            if (usarInicioExecucao)
            {
                // The end bound is compared with its time part. For example, dataFim 2024-03-10
                // 00:00 leaves out a plan started at 2024-03-10 09:00, so the whole last day needs
                // an end time of 23:59:59 or later.
                query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio
                                      && p.PlanoDthrInicioExecucao <= dataFim);
            }
            else
            {
                query = query.Where(p => p.PlanoDthrExecucao >= dataInicio
                                      && p.PlanoDthrExecucao <= dataFim);
            }

            // AsNoTracking is set on a count, so no entities are loaded and no change tracking is
            // done.
            return await query.AsNoTracking().CountAsync();
        }

        /// <inheritdoc />
        public virtual async Task<int> CountPlanosPorHemiarcoSmkPeriodosAsync(
            int odontoHemiarcoCod,
            string smkCod,
            int odontoCod,
            int? psvCod = null,
            DateTime? dataInicioInicioExecucao = null,
            DateTime? dataFimInicioExecucao = null,
            DateTime? dataInicioExecucao = null,
            DateTime? dataFimExecucao = null)
        {
            // The join also requires the location to belong to the same hemiarch and odontogram as
            // the plan. Plans with no location, or with a location from another hemiarch or
            // odontogram, are not counted.
            var query = from plano in _context.OdontoPlanos
                        join local in _context.OdontoLocals on plano.OdontoLocalCod equals local.OdontoLocalId
                        where plano.OdontoHemiarcoCod == odontoHemiarcoCod
                              && plano.SmkCod == smkCod
                              && local.OdontoHemiarcoCod == odontoHemiarcoCod
                              && plano.OdontoCod == odontoCod
                              && local.OdontoCod == odontoCod
                        select plano;

            if (psvCod.HasValue)
                query = query.Where(p => p.PsvCod == psvCod.Value);

            // Só filtra por data de início execução se fornecidas
            if (dataInicioInicioExecucao.HasValue && dataFimInicioExecucao.HasValue)
                query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicioInicioExecucao.Value
                                    && p.PlanoDthrInicioExecucao <= dataFimInicioExecucao.Value);

            // Só filtra por data de execução se fornecidas
            if (dataInicioExecucao.HasValue && dataFimExecucao.HasValue)
                query = query.Where(p => p.PlanoDthrExecucao >= dataInicioExecucao.Value
                                    && p.PlanoDthrExecucao <= dataFimExecucao.Value);

            return await query.AsNoTracking().CountAsync();
        }

        /// <inheritdoc />
        public virtual async Task<int> CountPlanosPorOdontoLocalSmkPeriodosAsync(
            int odontoCod,
            int? odontoLocalCod,
            string listaSmk,
            int? psvCod,
            DateTime dataInicio,
            DateTime dataFim,
            bool bloquear,
            bool usarInicioExecucao = false)
        {
            // Only plans linked to the given location of this odontogram are counted. The inner
            // join leaves out plans without a location.
            var query = from plano in _context.OdontoPlanos
                        join local in _context.OdontoLocals
                            on plano.OdontoLocalCod equals local.OdontoLocalId
                        where plano.OdontoCod == odontoCod && local.OdontoLocalId == odontoLocalCod
                        select plano;

            // A null or empty listaSmk means no procedure-code filter: every code at the location
            // is counted, whatever bloquear says.
            if (!string.IsNullOrEmpty(listaSmk))
            {
                // When bloquear is true, the count covers plans whose code is not one of the
                // comma-separated entries of listaSmk. Otherwise it covers plans whose code is one
                // of them. Both cases use the same entry lookup.
                var smksLocal = separarCodigosSmk(listaSmk);
                query = bloquear
                    ? query.Where(p => !smksLocal.Contains(p.SmkCod))
                    : query.Where(p => smksLocal.Contains(p.SmkCod));
            }

            if (psvCod.HasValue)
            {
                query = query.Where(p => p.PsvCod == psvCod.Value);
            }

            // Only one of the two date columns is filtered, and which one depends on
            // usarInicioExecucao. Both bounds are inclusive.
            if (usarInicioExecucao)
            {
                query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio
                                      && p.PlanoDthrInicioExecucao <= dataFim);
            }
            else
            {
                query = query.Where(p => p.PlanoDthrExecucao >= dataInicio
                                      && p.PlanoDthrExecucao <= dataFim);
            }

            return await query.AsNoTracking().CountAsync();
        }

        /// <summary>
        /// Conta planos de odontograma por odontograma e procedimento SMK, com filtros de datas opcionais.
        /// Retorna o total de planos encontrados que correspondem aos critérios informados.
        /// </summary>
        /// <remarks>
        /// Os filtros de data de início da execução e de data de execução correspondem às colunas PLANO_DTHR_INICIO_EXECUCAO e PLANO_DTHR_EXECUCAO da tabela ODONTO_PLANO,
        /// respectivamente, e só são aplicados se ambos os valores de data de início e fim forem fornecidos para cada tipo de filtro.
        /// Se apenas um valor de uma data for fornecido, a filtragem por data não será aplicada.
        /// Se nenhum valor de data for fornecido, o método retorna o total de planos que correspondem apenas aos filtros de odontograma e procedimento SMK.
        /// </remarks>
        /// <param name="odontoCod">Código do odontograma.</param>
        /// <param name="smkCod">Código do procedimento SMK.</param>
        /// <param name="dataInicioInicioExecucao">Data/hora inicial opcional do período da execução que inicialmente se espera para o plano (PLANO_DTHR_INICIO_EXECUCAO).</param>
        /// <param name="dataFimInicioExecucao">Data/hora final opcional do período da execução que inicialmente se espera para o plano (PLANO_DTHR_INICIO_EXECUCAO).</param>
        /// <param name="dataInicioExecucao">Data/hora inicial opcional do período da execução que pode efetivamente ocorrer no plano (PLANO_DTHR_EXECUCAO).</param>
        /// <param name="dataFimExecucao">Data/hora final opcional do período da execução que pode efetivamente ocorrer no plano (PLANO_DTHR_EXECUCAO).</param>
        /// <returns>Quantidade de planos que atendem aos filtros informados.</returns>
        public virtual async Task<int> CountPlanosPorOdontogramaSmkPeriodosAsync(
            int odontoCod,
            string smkCod,
            int? psvCod = null,
            DateTime? dataInicioInicioExecucao = null,
            DateTime? dataFimInicioExecucao = null,
            DateTime? dataInicioExecucao = null,
            DateTime? dataFimExecucao = null
            )
        {
            // The match is per odontogram and exact SmkCod, with no region limit. The location
            // join still leaves out plans whose location belongs to another odontogram or that
            // have no location.
            var query = from plano in _context.OdontoPlanos
                        join local in _context.OdontoLocals on plano.OdontoLocalCod equals local.OdontoLocalId
                        where plano.OdontoCod == odontoCod
                              && plano.SmkCod == smkCod
                              && local.OdontoCod == odontoCod
                        select plano;
            if (psvCod.HasValue)
                query = query.Where(p => p.PsvCod == psvCod.Value);
            // Só filtra por data de início execução se fornecidas
            if (dataInicioInicioExecucao.HasValue && dataFimInicioExecucao.HasValue)
                query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicioInicioExecucao.Value
                                    && p.PlanoDthrInicioExecucao <= dataFimInicioExecucao.Value);
            // Só filtra por data de execução se fornecidas
            if (dataInicioExecucao.HasValue && dataFimExecucao.HasValue)
                query = query.Where(p => p.PlanoDthrExecucao >= dataInicioExecucao.Value
                                    && p.PlanoDthrExecucao <= dataFimExecucao.Value);
            return await query.AsNoTracking().CountAsync();
        }

        /// <inheritdoc />
        public virtual async Task<int> CountPlanosPorOdontogramaSmkRangeDataAsync(
            int odontoCod,
            string rtcConjuSmk,
            int? odontoLocalCod,
            int? psvCod = null,
            bool filtrarPsvDiferente = false,
            bool usarInicioExecucao = false,
            DateTime dataInicio = default,
            DateTime dataFim = default)
        {
            // odontoLocalCod is compared directly with the plan's location, so the nullable value
            // takes part in the equality as passed.
            var query = from OdontoPlano in _context.OdontoPlanos
                        join Odonto in _context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                        where OdontoPlano.OdontoLocalCod == odontoLocalCod
                              && separarCodigosSmk(rtcConjuSmk).Contains(OdontoPlano.SmkCod)
                              && Odonto.OdontoCod == odontoCod
                        select OdontoPlano;

            if (psvCod.HasValue)
            {
                // With filtrarPsvDiferente, plans holding this status are excluded instead of
                // selected.
                query = filtrarPsvDiferente
                    ? query.Where(p => p.PsvCod != psvCod.Value)
                    : query.Where(p => p.PsvCod == psvCod.Value);
            }

            // The date window is mandatory here as well. If dates are omitted, the window sits at
            // DateTime.MinValue on both ends.
            if (usarInicioExecucao)
            {
                query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio
                                      && p.PlanoDthrInicioExecucao <= dataFim);
            }
            else
            {
                query = query.Where(p => p.PlanoDthrExecucao >= dataInicio
                                      && p.PlanoDthrExecucao <= dataFim);
            }

            return await query.AsNoTracking().CountAsync();
        }

        /// <inheritdoc />
        public virtual async Task<int> CountPlanosPorOdontoSextanteSmkPeriodosAsync(
            int odontoCod,
            int? odontoSextanteCod,
            int? sextanteCod,
            string listaSmk,
            int? psvCod,
            DateTime dataInicio,
            DateTime dataFim,
            bool bloquear,
            bool usarInicioExecucao = false)
        {
            // Plans are matched on the location id given in odontoSextanteCod. sextanteCod does
            // not take part in the query.
            var query = from plano in _context.OdontoPlanos
                        join local in _context.OdontoLocals
                            on plano.OdontoLocalCod equals local.OdontoLocalId
                        where plano.OdontoCod == odontoCod && local.OdontoLocalId == odontoSextanteCod
                        select plano;

            // An empty listaSmk counts every procedure in the sextant location. A non-empty list
            // is checked code by code.
            if (!string.IsNullOrEmpty(listaSmk))
            {
                // bloquear turns the list into an exclusion list.
                query = bloquear
                    ? query.Where(p => !separarCodigosSmk(listaSmk).Contains(p.SmkCod))
                    : query.Where(p => separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            }

            if (psvCod.HasValue)
            {
                query = query.Where(p => p.PsvCod == psvCod.Value);
            }

            // usarInicioExecucao chooses between the start-of-execution column and the execution
            // column. Both bounds are inclusive.
            if (usarInicioExecucao)
            {
                query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio
                                      && p.PlanoDthrInicioExecucao <= dataFim);
            }
            else
            {
                query = query.Where(p => p.PlanoDthrExecucao >= dataInicio
                                      && p.PlanoDthrExecucao <= dataFim);
            }

            return await query.AsNoTracking().CountAsync();
        }
    }
}
