/*
 * Counts matching treatment-plan rows and lists one restriction set's code rows, using read-only
 * queries that the context does not track. ObterRestricoes returns a set's code rows only when
 * that set is active ("S") and its RtcConjuDentes is "P". The two count methods build one
 * IQueryable and add a Where for each filter that applies. The query runs once, as CountAsync.
 * usarInicioExecucao picks which date column is checked against the window, and both ends of the
 * window are inclusive.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
{
    /// <summary>
    /// Joins each code row to its parent set by RtcConjuId; a missing or inactive set, or one whose
    /// RtcConjuDentes is not "P", gives an empty list.
    /// </summary>
    public async Task<List<RtcConjuSmk>> ObterRestricoes(int rtcConjuId)
    {
        return await _context.RtcConjuSmks
            .Join(
            _context.RtcConjus,
            rtcSmk => rtcSmk.RtcConjuId,
            rtc => rtc.RtcConjuId,
            (rtcSmk, rtc) => new { rtcSmk, rtc }
                )
                .Where(
                    h => h.rtc.RtcConjuAtivo == "S"
                    && h.rtc.RtcConjuDentes == "P"
                    && h.rtc.RtcConjuId == rtcConjuId
                )
                .Select(h => h.rtcSmk)
                .AsNoTracking()
                .ToListAsync();
    }

    public async Task<int> ObterHistoricoPlanoQuery(
        int odontoCod,
        int? odontoArcadaCod,
        int? arcadaCod,
        string? listaSmk,
        int? psvCod,
        DateTime dataInicio,
        DateTime dataFim,
        bool usarInicioExecucao,
        bool bloquear)
    {
        // The join on OdontoCod alone pairs each plan with every arcada of the same record. The
        // OdontoArcadaCod equality below keeps only the plan's own arcada, so without it one plan
        // would be counted once per arcada.
        var query =  _context.OdontoPlanos
            .Join(
                _context.OdontoArcadas,
                plano => plano.OdontoCod,
                arcada => arcada.OdontoCod,
                (plano, arcada) => new { plano, arcada }
                )
                .Where(
                    x =>
                    x.plano.OdontoCod == odontoCod &&
                    x.plano.OdontoArcadaCod == x.arcada.OdontoArcadaCod &&
                    x.plano.OdontoArcadaCod == odontoArcadaCod &&
                    x.arcada.ArcadaCod == arcadaCod
                )
                .Select(h => h.plano);

        // A null or empty listaSmk skips code filtering, so bloquear has no effect in that case.
        if (!string.IsNullOrEmpty(listaSmk))
        {
            if (bloquear)
            {
                // listaSmk is split into whole codes; with bloquear the listed codes are
                // excluded and every other entry is counted.
                query = query.Where(p => !separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            } else
            {
                query = query.Where(p => separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            }
        }

        // A null psvCod leaves PsvCod unfiltered.
        if (psvCod.HasValue)
        {
            query = query.Where(p => p.PsvCod == psvCod.Value);
        }

        // Both bounds are inclusive. For example, with dataFim at 31 Jan 00:00, a plan executed at
        // 31 Jan 10:00 is not counted.
        if (usarInicioExecucao)
        {
            query = query.Where(p => 
                p.PlanoDthrInicioExecucao >= dataInicio && p.PlanoDthrInicioExecucao <= dataFim
            );
        }
        else
        {
            query = query.Where(p =>
                p.PlanoDthrExecucao >= dataInicio && p.PlanoDthrExecucao <= dataFim
            );
        }

        return await query.AsNoTracking().CountAsync();
    }   
    
    /// <summary>
    /// Counts plans for one tooth. Here the code list is always applied, not optional, and the join
    /// to Odontos matches rows on odontoCod.
    /// </summary>
    public async Task<int> ObterHistoricoPlanoQueryDente(
        string rtcConjuSmk,
        int odontoArcadaCod,
        int odontoDenteCod,
        int odontoCod,
        int? psvCod,
        DateTime dataInicio,
        DateTime dataFim,
        bool filtrarPsvDiferente,
        bool usarInicioExecucao)
    {
        var query = _context.OdontoPlanos
        .Join(
            _context.Odontos,
            OdontoPlano => OdontoPlano.OdontoCod,
            Odonto => Odonto.OdontoCod,
            (OdontoPlano, Odonto) => new { OdontoPlano, Odonto }
        )
        .Where(
            h =>
            h.OdontoPlano.OdontoArcadaCod == odontoArcadaCod &&
            h.OdontoPlano.DenteCod == odontoDenteCod &&
            separarCodigosSmk(rtcConjuSmk).Contains(h.OdontoPlano.SmkCod) &&
            h.Odonto.OdontoCod == odontoCod 
        )
        .Select(h => h.OdontoPlano);

        // With filtrarPsvDiferente, the count takes only other PsvCod values, so psvCod 5 counts
        // plans with 3 or 7; a null psvCod ignores the flag.
        if (psvCod.HasValue)
        {
            if (filtrarPsvDiferente)
            {
                query = query.Where(p => p.PsvCod != psvCod.Value);
            }
            else
            {
                query = query.Where(p => p.PsvCod == psvCod.Value);
            }
        }

        // Picks the date column the same way as in ObterHistoricoPlanoQuery.
        if (usarInicioExecucao)
        {
            query = query.Where(p =>
                p.PlanoDthrInicioExecucao >= dataInicio && p.PlanoDthrInicioExecucao <= dataFim
            );
        }
        else
        {
            query = query.Where(p =>
                p.PlanoDthrExecucao >= dataInicio && p.PlanoDthrExecucao <= dataFim
            );
        }

        return await query.AsNoTracking().CountAsync();

    }
}
