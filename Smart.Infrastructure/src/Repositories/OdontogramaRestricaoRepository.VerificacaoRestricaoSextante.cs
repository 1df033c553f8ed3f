/*
 * Counts the dental plan rows (OdontoPlanos) that match a tooth, an optional sextant and a
 * procedure code (SmkCod). The counts can also be narrowed by PSV code and by a date window. Each
 * method builds one EF Core query step by step, adding each optional filter only when its argument
 * is set, and returns CountAsync without loading entities. All comma-separated code lists go
 * through separarCodigosSmk. A null or empty list means no filter in the first method but matches
 * nothing in the conjunto method.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
{
    /// <summary>
    /// Verifica se existe algum plano na lista de regras de restrição.
    /// Forma simples: odonto + sextante + SMK.
    /// Se bloquear = false, usa IN.
    /// Se bloquear = true, usa NOT IN.
    /// </summary>
    public async Task<int> verificarRestricaoOdontoSextanteSmkAsync(
        int odontoCod,
        int? odontoSextanteCod,
        int? sextanteCod,
        string? listaSmk,
        int? psvCod,
        DateTime dataInicio,
        DateTime dataFim,
        bool bloquear,
        bool usarInicioExecucao)
    {
        // The join uses OdontoCod, and the where also equates OdontoSextanteCod, so a plan pairs
        // only with its own sextant row. A null odontoSextanteCod or sextanteCod is still compared
        // and is not skipped.
        var query =
            from plano in _context.OdontoPlanos
            join sextante in _context.OdontoSextantes
                on plano.OdontoCod equals sextante.OdontoCod
            where plano.OdontoCod == odontoCod
               && plano.OdontoSextanteCod == sextante.OdontoSextanteCod
               && plano.OdontoSextanteCod == odontoSextanteCod
               && sextante.SextanteCod == sextanteCod
            select plano;

        // With a null or empty listaSmk no SMK filter is added, so plans with any code are
        // counted.
        if (!string.IsNullOrEmpty(listaSmk))
        {
            if (bloquear)
            {
                // The list is split into whole codes: a plan matches when its SmkCod equals one
                // of the codes in listaSmk. With bloquear set, it counts plans whose code is not
                // one of them.
                var codigosBloqueio = separarCodigosSmk(listaSmk);
                query = query.Where(p => !codigosBloqueio.Contains(p.SmkCod));
            }
            else
            {
                var codigos = separarCodigosSmk(listaSmk);
                // The array's Contains becomes a SQL IN, so "10, 20" matches SmkCod "10" or "20"
                // exactly, not as a substring.
                query = query.Where(p => codigos.Contains(p.SmkCod));
            }
        }

        // A null psvCod leaves plans from every PSV in the count.
        if (psvCod.HasValue)
        {
            query = query.Where(p => p.PsvCod == psvCod.Value);
        }

        // Both bounds are inclusive. A plan with a null date in the chosen column fails both
        // comparisons and is not counted.
        if (usarInicioExecucao)
        {
            query = query.Where(p =>
                p.PlanoDthrInicioExecucao >= dataInicio &&
                p.PlanoDthrInicioExecucao <= dataFim);
        }
        else
        {
            query = query.Where(p =>
                p.PlanoDthrExecucao >= dataInicio &&
                p.PlanoDthrExecucao <= dataFim);
        }

        // AsNoTracking with CountAsync runs one COUNT query and returns only the number.
        return await query.AsNoTracking().CountAsync();
    }

    /// <summary>
    /// Verifica restrição do conjuntos.
    /// Usado essencialmente quando psv <> psv;
    /// Forma simples: odonto + sextante + SMK.
    /// </summary>
    public async Task<int> verificarRestricaoConjuntoAsync(
        int odontoSextanteCod,
        string rtcConjuSmk,
        int odontoCod,
        int? psvCod,
        DateTime dataInicio,
        DateTime dataFim,
        bool filtrarPsvDiferente,
        bool usarInicioExecucao)
    {
        // An empty or null rtcConjuSmk gives an empty array, so Contains never matches and the
        // result is 0.
        var conjuSmk = separarCodigosSmk(rtcConjuSmk);
        // The join with Odontos means a plan counts only if its OdontoCod has a row there.
        var query =
            from OdontoPlano in _context.OdontoPlanos
            join Odonto in _context.Odontos
                on OdontoPlano.OdontoCod equals Odonto.OdontoCod
            where OdontoPlano.OdontoSextanteCod == odontoSextanteCod
               && conjuSmk.Contains(OdontoPlano.SmkCod)
               && Odonto.OdontoCod == odontoCod
            select OdontoPlano;

        if (psvCod.HasValue)
        {
            // With filtrarPsvDiferente, plans of other PSVs are counted. Neither branch runs when
            // psvCod is null.
            if (filtrarPsvDiferente)
            {
                query = query.Where(p => p.PsvCod != psvCod.Value);
            }
            else
            {
                query = query.Where(p => p.PsvCod == psvCod.Value);
            }
        }

        if (usarInicioExecucao)
        {
            query = query.Where(p =>
                p.PlanoDthrInicioExecucao >= dataInicio &&
                p.PlanoDthrInicioExecucao <= dataFim);
        }
        else
        {
            query = query.Where(p =>
                p.PlanoDthrExecucao >= dataInicio &&
                p.PlanoDthrExecucao <= dataFim);
        }

        return await query.AsNoTracking().CountAsync();
    }

    /// <summary>
    /// Verifica restrição para um procedimento em períodos específicos.
    /// Forma simples: odonto + smk + datas.
    /// </summary>
    public async Task<int> verificarRestricaoSmkOdontoPeriodosAsync(
     string smkCod,
     int? odontoSextanteCod,
     int? sextanteCod,
     int odontoCod,
     int? psvCod,
     DateTime? dataInicioInicioExecucao,
     DateTime? dataFimInicioExecucao,
     DateTime? dataInicioExecucao,
     DateTime? dataFimExecucao,
     bool apenasInicioNaoNulo,
     bool apenasExecucaoNaoNulo)
    {
        // Unlike the first method, this join is on OdontoSextanteCod, and smkCod is a single code
        // compared for equality.
        var query =
            from plano in _context.OdontoPlanos
            join sextante in _context.OdontoSextantes
                on plano.OdontoSextanteCod equals sextante.OdontoSextanteCod
            where plano.OdontoCod == odontoCod
               && plano.OdontoSextanteCod == odontoSextanteCod
               && sextante.SextanteCod == sextanteCod
               && plano.SmkCod == smkCod
            select plano;

        if (psvCod.HasValue)
        {
            query = query.Where(p => p.PsvCod == psvCod.Value);
        }

        // apenasInicioNaoNulo wins when both flags are set; with neither set, no date filter
        // applies. The dates for the chosen flag must be non-null, since .Value is read on them.
        if (apenasInicioNaoNulo)
        {
            query = query.Where(p =>
                p.PlanoDthrInicioExecucao >= dataInicioInicioExecucao!.Value &&
                p.PlanoDthrInicioExecucao <= dataFimInicioExecucao!.Value);
        }
        else if (apenasExecucaoNaoNulo)
        {
            query = query.Where(p =>
                p.PlanoDthrExecucao >= dataInicioExecucao!.Value &&
                p.PlanoDthrExecucao <= dataFimExecucao!.Value);
        }

        return await query.AsNoTracking().CountAsync();
    }

    /// <summary>
    /// Null becomes an empty array; " 10, 20 ,,30" yields "10", "20", "30" because entries are
    /// trimmed and empty ones dropped.
    /// </summary>
    private static string[] separarCodigosSmk(string? lista) =>
        (lista ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
}
