/*
 * Reads odontogram restriction rules and plan counts from the database through one SmartDbContext,
 * with change tracking turned off. Rules come from two sources, matched against the fields of a
 * DTOOdontoPlano. The first is RtcLans rows, which hold simple restrictions. The second is grouped
 * restrictions: a first query picks RtcConjuSmk or RestricaoSmk1 rows, and a second query loads
 * the related RtcConju or RestricaoSmk2 rows by RtcConjuId. The ContarPlanos methods count
 * OdontoPlanos rows for one odonto and one dental region within a date window, optionally narrowed
 * by procedure code and PsvCod. Each method awaits its queries one after another on the shared
 * context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
{
    /// <summary>
    /// The single context used by every query. A DbContext cannot run two operations at once, so
    /// callers must await each method before calling another on the same repository instance.
    /// </summary>
    private readonly SmartDbContext _context;
    public OdontogramaRestricaoRepository(SmartDbContext context)
    {
        _context = context;
    }
    // ========================================================================
    // RTCLAN - Restrições simples por SMK
    // ========================================================================

    public async Task<List<RtcLan>> BuscarDenteRestricaoAsync(DTOOdontoPlano plano)
    {
        // All five conditions are required: procedure code, unit, OgpCod, RtcAtivo "S" and
        // RtcDentes "P". A row differing in any one is left out, and an empty list means no such
        // restriction exists.
        return await _context.RtcLans
            .AsNoTracking()
            .Where(x => x.RtcSmk == plano.SmkCod
                     && x.RctUnidade == plano.OdontoSetor
                     && x.RtcOgpId == plano.OgpCod
                     && x.RtcAtivo == "S"
                     && x.RtcDentes == "P")
            .ToListAsync();
    }

    public async Task<List<RtcLan>> BuscarArcadaRestricaoAsync(DTOOdontoPlano plano)
    {
        // Uses the same base filter as the tooth query but keeps rows that carry an arcada,
        // excluding null and 3. The plan's own arcada is not compared, so rows with RtcArcada 1
        // and 2 both come back for any plan.
        return await _context.RtcLans
            .AsNoTracking()
            .Where(x => x.RtcSmk == plano.SmkCod
                     && x.RctUnidade == plano.OdontoSetor
                     && x.RtcOgpId == plano.OgpCod
                     && x.RtcAtivo == "S"
                     && x.RtcArcada != null
                     && x.RtcArcada != 3)
            .ToListAsync();
    }

    public async Task<List<RtcLan>> BuscarHemiarcoRestricaoAsync(DTOOdontoPlano plano)
    {
        // Keeps rows with a hemiarco other than null or 5; the plan's own hemiarco is not
        // compared.
        return await _context.RtcLans
            .AsNoTracking()
            .Where(x => x.RtcSmk == plano.SmkCod
                     && x.RctUnidade == plano.OdontoSetor
                     && x.RtcOgpId == plano.OgpCod
                     && x.RtcAtivo == "S"
                     && x.RtcHemiarco != null
                     && x.RtcHemiarco != 5)
            .ToListAsync();
    }

    public async Task<List<RtcLan>> BuscarSextanteRestricaoAsync(DTOOdontoPlano plano)
    {
        // Keeps rows with a sextante other than null or 7; the plan's own sextante is not
        // compared.
        return await _context.RtcLans
            .AsNoTracking()
            .Where(x => x.RtcSmk == plano.SmkCod
                     && x.RctUnidade == plano.OdontoSetor
                     && x.RtcOgpId == plano.OgpCod
                     && x.RtcAtivo == "S"
                     && x.RtcSextante != null
                     && x.RtcSextante != 7)
            .ToListAsync();
    }

    public async Task<List<RtcLan>> BuscarLocalRestricaoAsync(DTOOdontoPlano plano)
    {
        // Unlike the region queries above, this one matches RtcLocal against the plan's
        // OdontoLocalCod, so only restrictions for the plan's own local are returned.
        return await _context.RtcLans
            .AsNoTracking()
            .Where(x => x.RtcSmk == plano.SmkCod
                     && x.RctUnidade == plano.OdontoSetor
                     && x.RtcOgpId == plano.OgpCod
                     && x.RtcAtivo == "S"
                     && x.RtcLocal == plano.OdontoLocalCod)
            .ToListAsync();
    }

    // ========================================================================
    // CONJUNTO - Restrições com RTCCONJU e RTCCONJUSMK
    // ========================================================================

    public async Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarDenteConjuntoAsync(DTOOdontoPlano plano)
    {
        // Rows must match the plan on procedure code, tooth, setor and local, be active, and have
        // Denominador null or 1. The extra null check guarantees that a row without a tooth is
        // never returned, whatever the plan holds.
        var restricoes = await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuSmk1 == plano.SmkCod
                     && x.OdontoDente == plano.OdontoDenteCod
                     && x.ConjuSetor == plano.OdontoSetor
                     && x.ConjuLocal == plano.OdontoLocalCod
                     && x.ConjuAtivo == "S"
                     && x.OdontoDente != null
                     && (x.Denominador == null || x.Denominador == 1))
            .ToListAsync();

        // Distinct keeps each group id once when several restriction rows share a group. For
        // example, RtcConjuId values 4, 4 and 9 give [4, 9].
        var rtcConjuIds = restricoes.Select(x => x.RtcConjuId).Distinct().ToList();

        // The id list is sent as an IN list. When the first query found nothing, the list is
        // empty, this query returns no groups, and both lists come back empty.
        var conjuntos = await _context.RtcConjus
            .AsNoTracking()
            .Where(x => rtcConjuIds.Contains(x.RtcConjuId))
            .ToListAsync();

        // The two lists are returned unjoined; callers pair each restriction with its group
        // through RtcConjuId.
        return (restricoes, conjuntos);
    }

    public async Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarArcadaConjuntoAsync(DTOOdontoPlano plano)
    {
        // The arcada must equal the plan's and must not be 3. A plan whose OdontoArcadaCod is 3
        // therefore finds no rows, because the equality and the != 3 test cannot both hold.
        var restricoes = await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuSmk1 == plano.SmkCod
                     && x.OdontoArcada == plano.OdontoArcadaCod
                     && x.ConjuSetor == plano.OdontoSetor
                     && x.ConjuLocal == plano.OdontoLocalCod
                     && x.ConjuAtivo == "S"
                     && x.OdontoArcada != null
                     && x.OdontoArcada != 3
                     && (x.Denominador == null || x.Denominador == 1))
            .ToListAsync();

        var rtcConjuIds = restricoes.Select(x => x.RtcConjuId).Distinct().ToList();

        var conjuntos = await _context.RtcConjus
            .AsNoTracking()
            .Where(x => rtcConjuIds.Contains(x.RtcConjuId))
            .ToListAsync();

        return (restricoes, conjuntos);
    }

    public async Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarHemiarcoConjuntoAsync(DTOOdontoPlano plano)
    {
        // Same shape as the arcada query, with 5 as the excluded hemiarco, so a plan in hemiarco 5
        // finds no rows.
        var restricoes = await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuSmk1 == plano.SmkCod
                     && x.OdontoHemiarco == plano.OdontoHemiarcoCod
                     && x.ConjuSetor == plano.OdontoSetor
                     && x.ConjuLocal == plano.OdontoLocalCod
                     && x.ConjuAtivo == "S"
                     && x.OdontoHemiarco != null
                     && x.OdontoHemiarco != 5
                     && (x.Denominador == null || x.Denominador == 1))
            .ToListAsync();

        var rtcConjuIds = restricoes.Select(x => x.RtcConjuId).Distinct().ToList();

        var conjuntos = await _context.RtcConjus
            .AsNoTracking()
            .Where(x => rtcConjuIds.Contains(x.RtcConjuId))
            .ToListAsync();

        return (restricoes, conjuntos);
    }

    public async Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarSextanteConjuntoAsync(DTOOdontoPlano plano)
    {
        // Same shape again, with 7 as the excluded sextante.
        var restricoes = await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuSmk1 == plano.SmkCod
                     && x.OdontoSextante == plano.OdontoSextanteCod
                     && x.ConjuSetor == plano.OdontoSetor
                     && x.ConjuLocal == plano.OdontoLocalCod
                     && x.ConjuAtivo == "S"
                     && x.OdontoSextante != null
                     && x.OdontoSextante != 7
                     && (x.Denominador == null || x.Denominador == 1))
            .ToListAsync();

        var rtcConjuIds = restricoes.Select(x => x.RtcConjuId).Distinct().ToList();

        var conjuntos = await _context.RtcConjus
            .AsNoTracking()
            .Where(x => rtcConjuIds.Contains(x.RtcConjuId))
            .ToListAsync();

        return (restricoes, conjuntos);
    }

    public async Task<(List<RtcConjuSmk> Restricoes, List<RtcConju> Conjuntos)> BuscarLocalConjuntoAsync(DTOOdontoPlano plano)
    {
        // Checks only procedure code, local, setor and the active flag. There is no region or
        // Denominador condition, so rows for any tooth or region in that local are returned.
        var restricoes = await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuSmk1 == plano.SmkCod
                     && x.ConjuLocal == plano.OdontoLocalCod
                     && x.ConjuSetor == plano.OdontoSetor
                     && x.ConjuAtivo == "S")
            .ToListAsync();

        var rtcConjuIds = restricoes.Select(x => x.RtcConjuId).Distinct().ToList();

        var conjuntos = await _context.RtcConjus
            .AsNoTracking()
            .Where(x => rtcConjuIds.Contains(x.RtcConjuId))
            .ToListAsync();

        return (restricoes, conjuntos);
    }
    /// <summary>
    /// Loads the tooth-level members of one group regardless of setor, local or active flag,
    /// keeping Denominador null or 1.
    /// </summary>
    public async Task<List<RtcConjuSmk>> BuscarDenteConjuntoPorConjuIdAsync(int rtcConjuId)
    {
        return await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuId == rtcConjuId
                     && x.OdontoDente != null
                     && (x.Denominador == null || x.Denominador == 1))
            .ToListAsync();
    }

    /// <summary>
    /// Selects RestricaoSmk1 rows by the plan's tooth and Denominador only. The plan's procedure
    /// code, setor and local are not compared here.
    /// </summary>
    public async Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarDCDoisProcedimentosAsync(DTOOdontoPlano plano)
    {
        var restricoes1 = await _context.RestricaoSmk1s
            .AsNoTracking()
            .Where(r => r.OdontoDente == plano.OdontoDenteCod && (r.Denominador == null || r.Denominador == 1))
            .ToListAsync();

        // The ids are not de-duplicated; repeated values in the IN list do not change which
        // RestricaoSmk2 rows match. An empty list yields an empty second result.
        var ids = restricoes1.Select(r => r.RtcConjuId).ToList();
        var restricoes2 = await _context.RestricaoSmk2s
            .AsNoTracking()
            .Where(r => ids.Contains(r.RtcConjuId))
            .ToListAsync();

        return (restricoes1, restricoes2);
    }

    public async Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarACDoisProcedimentosAsync(DTOOdontoPlano plano)
    {
        // Matches the plan's arcada, excluding null and 3, with Denominador null or 1.
        var restricoes1 = await _context.RestricaoSmk1s
            .AsNoTracking()
            .Where(r => r.OdontoArcada == plano.OdontoArcadaCod
                     && r.OdontoArcada != null
                     && r.OdontoArcada != 3
                     && (r.Denominador == null || r.Denominador == 1))
            .ToListAsync();

        var ids = restricoes1.Select(r => r.RtcConjuId).ToList();
        var restricoes2 = await _context.RestricaoSmk2s
            .AsNoTracking()
            .Where(r => ids.Contains(r.RtcConjuId))
            .ToListAsync();

        return (restricoes1, restricoes2);
    }

    public async Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarHCDoisProcedimentosAsync(DTOOdontoPlano plano)
    {
        // Matches the plan's hemiarco, excluding null and 5, with Denominador null or 1.
        var restricoes1 = await _context.RestricaoSmk1s
            .AsNoTracking()
            .Where(r => r.OdontoHemiarco == plano.OdontoHemiarcoCod
                     && r.OdontoHemiarco != null
                     && r.OdontoHemiarco != 5
                     && (r.Denominador == null || r.Denominador == 1))
            .ToListAsync();

        var ids = restricoes1.Select(r => r.RtcConjuId).ToList();
        var restricoes2 = await _context.RestricaoSmk2s
            .AsNoTracking()
            .Where(r => ids.Contains(r.RtcConjuId))
            .ToListAsync();

        return (restricoes1, restricoes2);
    }

    public async Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarSCDoisProcedimentosAsync(DTOOdontoPlano plano)
    {
        // Matches the plan's sextante, excluding null and 7, with Denominador null or 1.
        var restricoes1 = await _context.RestricaoSmk1s
            .AsNoTracking()
            .Where(r => r.OdontoSextante == plano.OdontoSextanteCod
                     && r.OdontoSextante != null
                     && r.OdontoSextante != 7
                     && (r.Denominador == null || r.Denominador == 1))
            .ToListAsync();

        var ids = restricoes1.Select(r => r.RtcConjuId).ToList();
        var restricoes2 = await _context.RestricaoSmk2s
            .AsNoTracking()
            .Where(r => ids.Contains(r.RtcConjuId))
            .ToListAsync();

        return (restricoes1, restricoes2);
    }

    public async Task<(List<RestricaoSmk1> Restricoes, List<RestricaoSmk2> Restricoes2)> BuscarLCDoisProcedimentosAsync(DTOOdontoPlano plano)
    {
        // Matches on local only, with no Denominador or region condition.
        var restricoes1 = await _context.RestricaoSmk1s
            .AsNoTracking()
            .Where(r => r.OdontoLocal == plano.OdontoLocalCod)
            .ToListAsync();

        var ids = restricoes1.Select(r => r.RtcConjuId).ToList();
        var restricoes2 = await _context.RestricaoSmk2s
            .AsNoTracking()
            .Where(r => ids.Contains(r.RtcConjuId))
            .ToListAsync();

        return (restricoes1, restricoes2);
    }

    public async Task<string> BuscarProfissionalConjuntoAsync(int rtcConjuId)
    {
        var prt = await _context.RtcConjuPrts
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.RtcConjuId == rtcConjuId);
        // When no row exists for the group, the result is an empty string rather than null, so
        // callers can test it with string.IsNullOrEmpty.
        return prt?.RtcConjuProfissional ?? string.Empty;
    }

    public async Task<Odonto> BuscarOdontoAsync(int odontoCod)
    {
        // The ! only silences the nullable warning. When no Odonto has that code, the task still
        // yields null.
        return (await _context.Odontos
            .AsNoTracking()
            .FirstOrDefaultAsync(o => o.OdontoCod == odontoCod))!;
    }

    public async Task<int> ContarPlanosDenteConjuntoAsync(
        int odontoCod, int odontoDenteCod, string listaSmk,
        bool bloquear, int? psvCod,
        DateTime dataInicio, DateTime dataFim, bool usarInicioExecucao)
    {
        // The count is built step by step: each optional filter below adds another Where to the
        // same query, and nothing reaches the database until CountAsync.
        var query = _context.OdontoPlanos
            .AsNoTracking()
            .Where(p => p.OdontoCod == odontoCod && p.DenteCod == odontoDenteCod);

        if (!string.IsNullOrEmpty(listaSmk))
        {
            // Codes are matched whole. When bloquear is true, listaSmk holds the group's codes
            // joined by commas and each of them is excluded; otherwise it is one code and only
            // that code is counted. An empty or null value skips the procedure filter.
            if (bloquear)
                query = query.Where(p => !separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            else
                query = query.Where(p => p.SmkCod == listaSmk);
        }

        // A null psvCod adds no filter, so plans with any PsvCod are counted.
        if (psvCod.HasValue)
            query = query.Where(p => p.PsvCod == psvCod.Value);

        // Both bounds are inclusive and compare full date-times. A dataFim at midnight leaves out
        // plans executed later that same day. usarInicioExecucao selects which of the two plan
        // timestamps is tested.
        if (usarInicioExecucao)
            query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio && p.PlanoDthrInicioExecucao <= dataFim);
        else
            query = query.Where(p => p.PlanoDthrExecucao >= dataInicio && p.PlanoDthrExecucao <= dataFim);

        // Returns 0 when no plan passes every filter.
        return await query.CountAsync();
    }

    public async Task<List<RtcConjuSmk>> BuscarArcadaConjuntoPorConjuIdAsync(int rtcConjuId)
    {
        // Returns the arcada-level members of one group, excluding arcada null or 3, with
        // Denominador null or 1.
        return await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuId == rtcConjuId
                     && x.OdontoArcada != null
                     && x.OdontoArcada != 3
                     && (x.Denominador == null || x.Denominador == 1))
            .ToListAsync();
    }

    public async Task<int> ContarPlanosArcadaConjuntoAsync(
        int odontoCod, int? odontoArcadaCod, int? arcadaCod,
        string listaSmk, bool bloquear, int? psvCod,
        DateTime dataInicio, DateTime dataFim, bool usarInicioExecucao)
    {
        // A plan counts if its arcada equals either argument. EF Core compares using C# null
        // semantics, so a null argument matches plans whose OdontoArcadaCod is null. For example,
        // arguments 1 and 2 count plans in arcada 1 or 2.
        var query = _context.OdontoPlanos
            .AsNoTracking()
            .Where(p => p.OdontoCod == odontoCod
                     && (p.OdontoArcadaCod == odontoArcadaCod || p.OdontoArcadaCod == arcadaCod));

        if (!string.IsNullOrEmpty(listaSmk))
        {
            // Applies the same procedure-code filter as the tooth count above.
            if (bloquear)
                query = query.Where(p => !separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            else
                query = query.Where(p => p.SmkCod == listaSmk);
        }

        if (psvCod.HasValue)
            query = query.Where(p => p.PsvCod == psvCod.Value);

        if (usarInicioExecucao)
            query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio && p.PlanoDthrInicioExecucao <= dataFim);
        else
            query = query.Where(p => p.PlanoDthrExecucao >= dataInicio && p.PlanoDthrExecucao <= dataFim);

        return await query.CountAsync();
    }

    public async Task<List<RtcConjuSmk>> BuscarHemiarcoConjuntoPorConjuIdAsync(int rtcConjuId)
    {
        // Returns the hemiarco-level members of one group, excluding hemiarco null or 5, with
        // Denominador null or 1.
        return await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuId == rtcConjuId
                     && x.OdontoHemiarco != null
                     && x.OdontoHemiarco != 5
                     && (x.Denominador == null || x.Denominador == 1))
            .ToListAsync();
    }

    public async Task<int> ContarPlanosHemiarcoConjuntoAsync(
        int odontoCod, int? odontoHemiarcoCod, int? hemiarcoCod,
        string listaSmk, bool bloquear, int? psvCod,
        DateTime dataInicio, DateTime dataFim, bool usarInicioExecucao)
    {
        // A plan counts if its hemiarco equals either argument; null arguments behave as in the
        // arcada count.
        var query = _context.OdontoPlanos
            .AsNoTracking()
            .Where(p => p.OdontoCod == odontoCod
                     && (p.OdontoHemiarcoCod == odontoHemiarcoCod || p.OdontoHemiarcoCod == hemiarcoCod));

        if (!string.IsNullOrEmpty(listaSmk))
        {
            if (bloquear)
                query = query.Where(p => !separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            else
                query = query.Where(p => p.SmkCod == listaSmk);
        }

        if (psvCod.HasValue)
            query = query.Where(p => p.PsvCod == psvCod.Value);

        if (usarInicioExecucao)
            query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio && p.PlanoDthrInicioExecucao <= dataFim);
        else
            query = query.Where(p => p.PlanoDthrExecucao >= dataInicio && p.PlanoDthrExecucao <= dataFim);

        return await query.CountAsync();
    }

    public async Task<List<RtcConjuSmk>> BuscarSextanteConjuntoPorConjuIdAsync(int rtcConjuId)
    {
        // Returns the sextante-level members of one group, excluding sextante null or 7, with
        // Denominador null or 1.
        return await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuId == rtcConjuId
                     && x.OdontoSextante != null
                     && x.OdontoSextante != 7
                     && (x.Denominador == null || x.Denominador == 1))
            .ToListAsync();
    }

    public async Task<int> ContarPlanosSextanteConjuntoAsync(
        int odontoCod, int? odontoSextanteCod, int? sextanteCod,
        string listaSmk, bool bloquear, int? psvCod,
        DateTime dataInicio, DateTime dataFim, bool usarInicioExecucao)
    {
        // A plan counts if its sextante equals either argument; null arguments behave as in the
        // arcada count.
        var query = _context.OdontoPlanos
            .AsNoTracking()
            .Where(p => p.OdontoCod == odontoCod
                     && (p.OdontoSextanteCod == odontoSextanteCod || p.OdontoSextanteCod == sextanteCod));

        if (!string.IsNullOrEmpty(listaSmk))
        {
            if (bloquear)
                query = query.Where(p => !separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            else
                query = query.Where(p => p.SmkCod == listaSmk);
        }

        if (psvCod.HasValue)
            query = query.Where(p => p.PsvCod == psvCod.Value);

        if (usarInicioExecucao)
            query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio && p.PlanoDthrInicioExecucao <= dataFim);
        else
            query = query.Where(p => p.PlanoDthrExecucao >= dataInicio && p.PlanoDthrExecucao <= dataFim);

        return await query.CountAsync();
    }

    public async Task<List<RtcConjuSmk>> BuscarLocalConjuntoPorConjuIdAsync(int rtcConjuId)
    {
        // Returns every row of the group, with no region, Denominador or active-flag condition.
        return await _context.RtcConjuSmks
            .AsNoTracking()
            .Where(x => x.RtcConjuId == rtcConjuId)
            .ToListAsync();
    }

    public async Task<int> ContarPlanosLocalConjuntoAsync(
        int odontoCod, int? odontoLocalCod, string listaSmk,
        bool bloquear, int? psvCod,
        DateTime dataInicio, DateTime dataFim, bool usarInicioExecucao)
    {
        // Only plans whose local equals odontoLocalCod are counted; a null argument matches plans
        // with a null local.
        var query = _context.OdontoPlanos
            .AsNoTracking()
            .Where(p => p.OdontoCod == odontoCod && p.OdontoLocalCod == odontoLocalCod);

        if (!string.IsNullOrEmpty(listaSmk))
        {
            if (bloquear)
                query = query.Where(p => !separarCodigosSmk(listaSmk).Contains(p.SmkCod));
            else
                query = query.Where(p => p.SmkCod == listaSmk);
        }

        if (psvCod.HasValue)
            query = query.Where(p => p.PsvCod == psvCod.Value);

        if (usarInicioExecucao)
            query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio && p.PlanoDthrInicioExecucao <= dataFim);
        else
            query = query.Where(p => p.PlanoDthrExecucao >= dataInicio && p.PlanoDthrExecucao <= dataFim);

        return await query.CountAsync();
    }
    public async Task<List<RestricaoSmk2>> BuscarRestricaoSmk2PorConjuIdAsync(int rtcConjuId)
    {
        // Loads every RestricaoSmk2 row of one group with no further condition; an unknown id
        // gives an empty list.
        return await _context.RestricaoSmk2s
            .AsNoTracking()
            .Where(x => x.RtcConjuId == rtcConjuId)
            .ToListAsync();
    }

    public async Task<List<RestricaoSmk1>> BuscarRestricaoSmk1PorConjuIdAsync(int rtcConjuId)
    {
        // Loads every RestricaoSmk1 row of one group with no further condition; an unknown id
        // gives an empty list.
        return await _context.RestricaoSmk1s
            .AsNoTracking()
            .Where(x => x.RtcConjuId == rtcConjuId)
            .ToListAsync();
    }

    public async Task<int> ContarPlanosDenteDoisProcedimentosAsync(
        int odontoCod, int odontoDenteCod, string rtcConjuSmk,
        int? psvCod, bool filtrarPsvDiferente,
        DateTime dataInicio, DateTime dataFim, bool usarInicioExecucao)
    {
        // No procedure-code filter is applied, so plans of any code on that tooth are counted,
        // within the PsvCod and date limits below.
        var query = _context.OdontoPlanos
            .AsNoTracking()
            .Where(p => p.OdontoCod == odontoCod && p.DenteCod == odontoDenteCod);

        if (psvCod.HasValue)
        {
            // With filtrarPsvDiferente set, the filter is inverted. For example, psvCod 2 counts
            // plans with PsvCod 1 or 3 but not 2. When psvCod is null, neither branch applies.
            if (filtrarPsvDiferente)
                query = query.Where(p => p.PsvCod != psvCod.Value);
            else
                query = query.Where(p => p.PsvCod == psvCod.Value);
        }

        // Uses the same inclusive date window as the other counts, on the timestamp chosen by
        // usarInicioExecucao.
        if (usarInicioExecucao)
            query = query.Where(p => p.PlanoDthrInicioExecucao >= dataInicio && p.PlanoDthrInicioExecucao <= dataFim);
        else
            query = query.Where(p => p.PlanoDthrExecucao >= dataInicio && p.PlanoDthrExecucao <= dataFim);

        return await query.CountAsync();
    }
}
