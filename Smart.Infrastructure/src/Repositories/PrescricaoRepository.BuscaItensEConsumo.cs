/*
 * Looks up prescribable items by name and totals a patient's consumption of one item code, both
 * through the shared `_context` of the partial `PrescricaoRepository`. The search joins two
 * filtered queries into one `UNION`. The first lists each active item. The second adds one row per
 * extra associated CID code. The consumption total adds the sums from active and suspended
 * prescription items to the dose applied in the period, which `ObterDosePeriodoPacienteAsync`
 * returns.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Dapper;
using System.Data;
using Microsoft.Data.SqlClient; 
using Smart.Application.Interfaces.Repositories;
using Smart.Application.DTO.Prescricao;
using System.Linq.Expressions;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {
        /// <summary>
        /// Both queries share the same filters. The status must be "A" or null. A null or empty
        /// `termo` drops the name filter. Items of type "E" or "Q" pass only when a matching `Esqs`
        /// row exists. The second query skips CID links equal to the item's own `AdpCidCod`, so an
        /// item with CID X linked to X and Y yields one row with X and a second row with Y. SQL
        /// `UNION` removes identical rows, and `AsNoTracking` keeps the results out of the change
        /// tracker.
        /// </summary>
        public async Task<List<DTOItemBusca>> BuscarItensPrescricao(string termo)
        {
            // 1. Definição da query equivalente ao ADP
            var queryAdp = _context.Adps
                .Where(adp =>
                    (adp.AdpStatus == "A" || adp.AdpStatus == null) &&
                    (string.IsNullOrEmpty(termo) || adp.AdpNome.Contains(termo)) &&
                    (!new[] { "E", "Q" }.Contains(adp.AdpTipo) ||
                        _context.Esqs.Any(e =>
                            e.EsqAdpTipo == adp.AdpTipo &&
                            e.EsqAdpCod == adp.AdpCod
                        )
                    )
                )
                .Select(adp => new DTOItemBusca
                {
                    Tipo = adp.AdpTipo,
                    TipoItem = adp.AdpTipo,
                    Codigo = adp.AdpCod,
                    Nome = adp.AdpNome,
                    AdpTipo = adp.AdpTipo,
                    AdpCod = adp.AdpCod,
                    AdpNome = adp.AdpNome,
                    AdpCont = adp.AdpCont,
                    AdpBusCod = adp.AdpBusCod,
                    AdpCidCod = adp.AdpCidCod,
                    AdpAbrev = adp.AdpAbrev,
                    AdpNomeExtendido = adp.AdpNomeExtendido,
                    AdpIdxN1 = adp.AdpIdxN1
                });

            // 2. Definição da query equivalente ao CID (Join)
            var queryCid = _context.Adps
                .Join(
                    _context.AdpCids,
                    Adp => new { Tipo = Adp.AdpTipo, Cod = Adp.AdpCod },
                    Cid => new { Tipo = Cid.AdpCAdpTipo, Cod = Cid.AdpCAdpCod },
                    (Adp, Cid) => new { Adp, Cid }
                )
                .Where(x =>
                    (x.Cid.AdpCCidCod != x.Adp.AdpCidCod || x.Adp.AdpCidCod == null) &&
                    (x.Adp.AdpStatus == "A" || x.Adp.AdpStatus == null) &&
                    (string.IsNullOrEmpty(termo) || x.Adp.AdpNome.Contains(termo)) &&
                    (!new[] { "E", "Q" }.Contains(x.Adp.AdpTipo) ||
                        _context.Esqs.Any(e =>
                            e.EsqAdpTipo == x.Adp.AdpTipo &&
                            e.EsqAdpCod == x.Adp.AdpCod
                        )
                    )
                )
                .Select(x => new DTOItemBusca
                {
                    Tipo = x.Adp.AdpTipo,
                    TipoItem = x.Adp.AdpTipo,
                    Codigo = x.Adp.AdpCod,
                    Nome = x.Adp.AdpNome,
                    AdpTipo = x.Adp.AdpTipo,
                    AdpCod = x.Adp.AdpCod,
                    AdpNome = x.Adp.AdpNome,
                    AdpCont = x.Adp.AdpCont,
                    AdpBusCod = x.Adp.AdpBusCod,
                    AdpCidCod = x.Cid.AdpCCidCod, 
                    AdpAbrev = x.Adp.AdpAbrev,
                    AdpNomeExtendido = x.Adp.AdpNomeExtendido,
                    AdpIdxN1 = x.Adp.AdpIdxN1
                });

            // 3. Execução da UNION
            // O EFCore traduzirá isso em SQL com UNION.
            return await queryAdp
                .Union(queryCid)
                .AsNoTracking() // Boa prática para consultas de apenas leitura
                .ToListAsync(); 
        }

        /// <summary>
        /// Total consumption of a patient at a hospital for one item code, across active and
        /// suspended continuous prescriptions plus the dose applied in the period of dataInicio.
        /// </summary>
        public async Task<decimal> RetornaConsumoContinuo(int pacCod, int hspCod, string patCod, DateTime dataInicio)
        {
            // The initial zero is overwritten by the next statement.
            decimal consumoContinuo = 0;
            // `GroupBy(p => true)` puts every matching row in one group, so `Sum` runs in SQL.
            // With no matching rows there is no group, and `FirstOrDefaultAsync` returns the
            // decimal default, 0.
            consumoContinuo = await _context.PrescricaoItems
            .Where(p => p.PrisPatCod == patCod 
             && p.PrisHspCod == hspCod
             && p.PrisPacCod == pacCod
             && p.PresSituacao == "A")
            .GroupBy(p => true)
            .Select(p => p.Sum(p => p.PrisConsumo))
            .FirstOrDefaultAsync();

            // Same sum as above, but for suspended items (`PresSituacao` "S"). The task is created
            // here and only awaited on the next statement.
            var consumoContinuo2 = _context.PrescricaoItems
            .Where(p => p.PrisPatCod == patCod
             && p.PrisHspCod == hspCod
             && p.PrisPacCod == pacCod
             && p.PresSituacao == "S").GroupBy(p => true)
            .Select(p => p.Sum(p => p.PrisConsumo)).FirstOrDefaultAsync();
            // For example, active items consuming 10 and suspended items consuming 5 give 15
            // before the period dose is added.
            consumoContinuo += await consumoContinuo2;
            // Adds the dose of the active ingredient applied in the period (from 24 hours before
            // dataInicio).
            consumoContinuo += await ObterDosePeriodoPacienteAsync(pacCod, hspCod, patCod, dataInicio);

            // The result is the sum of the three parts. Any part with no rows adds 0.
            return consumoContinuo;
        }
    }
}
