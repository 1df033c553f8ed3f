/*
 * Read-only lookups over dental chart data: procedure groups by sextant, a chart's hemiarco links,
 * a chart's tooth record, its active tooth regions and a patient's chart history. Each method runs
 * one Entity Framework Core query through the shared _context, filtering by the codes it is given,
 * joining the related tables and projecting straight into DTOs or anonymous types. AsNoTracking
 * keeps the returned rows out of the change tracker, so changing them saves nothing. Methods that
 * return tuples first load anonymous types and then convert them in memory, because C# expression
 * trees cannot contain tuple literals. No method depends on another or on the order of calls.
 */
using Dapper;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Linq.Expressions;
using static Smart.Domain.Entities.Generico;
using OdontogramaStatus = Smart.Domain.Entities.Generico.OdontogramaStatus;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRepository : IOdontogramaRepository
{
    /// <summary>
    /// Inner-joins groups to their sextant links by OgpId and keeps only groups whose status is
    /// "S". With no Distinct, a group linked twice to the same sextant comes back twice. The
    /// OrderBy on the projected description still runs in the database as part of the same query.
    /// </summary>
    public async Task<List<DTOOdontoGrupoProcedimento>> ObterGruposOgpPorSextantes(int sextanteCod)
    {
        return await _context.Ogps.Join(_context.OgpDenteSextantes,
                                            ogp => ogp.OgpId, ogpSextante => ogpSextante.OgpId,
                                            (ogp, ogpSextante) => new { ogp, ogpSextante })
                                     .Where(x => x.ogpSextante.OgpDenteSextanteCod == sextanteCod && x.ogp.OgpStatus == "S")
                                     .Select(x => new DTOOdontoGrupoProcedimento()
                                     {
                                         OgpId = x.ogp.OgpId,
                                         OgpDescr = x.ogp.OgpDescr,
                                         OgpStatus = x.ogp.OgpStatus
                                     })
                                     .AsNoTracking()
                                    .OrderBy(x => x.OgpDescr).ToListAsync();
    }

    /// <summary>
    /// Inner join, so a chart hemiarco whose HemiarcoCod has no matching DenteHemiarcos row is
    /// dropped. Rows of every situation are returned, unlike the region query below, which keeps
    /// only "S". The order of the list is not set.
    /// </summary>
    public async Task<List<DTOOdontoHemiarco>> ObterOdontoAssociadaHemiarco(int odontoCod)
    {
        return await _context.OdontoHemiarcos.Join(_context.DenteHemiarcos,
                                            odontoHemiarco => odontoHemiarco.HemiarcoCod, hemiarco => hemiarco.HemiarcoCod,
                                            (odontoHemiarco, hemiarco) => new { odontoHemiarco, hemiarco })
                                     .Where(x => x.odontoHemiarco.OdontoCod == odontoCod)
                                     .Select(x => new DTOOdontoHemiarco()
                                     {
                                         OdontoHemiarcoCod = x.odontoHemiarco.OdontoHemiarcoCod,
                                         hemiarcoCod = x.hemiarco.HemiarcoCod,
                                         hemiarcoNome = x.hemiarco.HemiarcoNome,
                                         odontoHemiarcoSituacao = x.odontoHemiarco.HemiarcoSituacao
                                     })
                                     .AsNoTracking()
                                    .ToListAsync();
    }

    /// <summary>
    /// Keeps only teeth whose DenteDeciduo flag is "N" in the given chart. With no OrderBy, if
    /// several rows match, the query does not fix which one FirstOrDefaultAsync returns.
    /// </summary>
    public async Task<(OdontoDente, Dente)?> ObterOdontoDenteDente(int denteCod, int odontoCod)
    {
        var resultado = await _context.OdontoDentes.Join(_context.Dentes,
                                             odontodente => odontodente.DenteCod, dente => dente.DenteCod,
                                             (odontodente, dente) => new { odontodente, dente })
                                     .Where(x => x.dente.DenteCod == denteCod
                                     && x.odontodente.OdontogramaCod == odontoCod
                                     && x.dente.DenteDeciduo == "N")
                                     .Select(odontodentxdente => new { odontodentxdente.odontodente, odontodentxdente.dente })
                                     .AsNoTracking()
                                     .FirstOrDefaultAsync();

        // No match gives null for the whole nullable tuple rather than a tuple of nulls, so
        // callers test the result itself for null.
        if (resultado == null)
            return null;
        else
            return (resultado.odontodente, resultado.dente);

    }
    /// <summary>
    /// Uses the same join and filter as ObterOdontoAssociadaHemiarco, but returns only the codes
    /// and the name, sorted by hemiarco name.
    /// </summary>
    public async Task<List<(int odontoCod, int odontoHemiarcoCod, string hemiarcoNome)>> ObterOdontoHemiarcoComNome(int odontoCod)
    {
        var lista = await _context.OdontoHemiarcos.Join(_context.DenteHemiarcos,
                                             odontoHemiarco => odontoHemiarco.HemiarcoCod, hemiarco => hemiarco.HemiarcoCod,
                                             (odontoHemiarco, hemiarco) => new { odontoHemiarco, hemiarco })
                                     .Where(x => x.odontoHemiarco.OdontoCod == odontoCod)
                                     .Select(odontoHemiarcoComNome => new { odontoHemiarcoComNome.odontoHemiarco.OdontoCod, odontoHemiarcoComNome.odontoHemiarco.OdontoHemiarcoCod, odontoHemiarcoComNome.hemiarco.HemiarcoNome })
                                     .AsNoTracking()
                                     .OrderBy(x => x.HemiarcoNome)
                                     .ToListAsync();

        // Converts the loaded rows to named tuples in memory, after the query has finished.
        return lista.Select(x => (x.OdontoCod, x.OdontoHemiarcoCod, x.HemiarcoNome)).ToList();
    }
    /// <summary>
    /// Lists a patient's chart history, leaving out charts of the Padrao type by comparing against
    /// that value's display description. Each date argument, when given, bounds the inclusion date.
    /// The result has no ordering.
    /// </summary>
    public async Task<List<DTOHistoricoOdontograma>> ObterHistoricoOdontoPaciente(int pacReg, DateTime? dataInicio, DateTime? dataFim)
    {
        // Both date bounds are inclusive, and a null bound drops that side of the filter. A
        // dataFim set to midnight leaves out rows inserted later on that same day.
        return await _context.OdontoHistGeral
                             .Where(x => x.PacReg == pacReg
                             && x.TipoOdon != Generico.OdontoTipo.Padrao.ObterDisplayDescription()
                             && (dataInicio == null || x.DataIns >= dataInicio)
                             && (dataFim == null || x.DataIns <= dataFim))
                             .Select(x => new DTOHistoricoOdontograma()
                             {
                                 DataInclusao = x.DataIns,
                                 UsuarioNome = x.UserNameIns,
                                 OdontogramaNome = x.OdontoNome,
                                 odontogramaCod = x.OdontogramaCod,
                             })
                             .AsNoTracking()
                             .ToListAsync();
    }

    /// <summary>
    /// Keeps active ("S") regions of the chart and removes hemiarco regions. Trimming and
    /// upper-casing the name makes the exclusion ignore case and surrounding spaces, so " hemiarco"
    /// is also excluded.
    /// </summary>
    public async Task<List<(int odontoCod, int odontoDenteCod, string denteFace)>> ObterOdontoDenteFace(int odontoCod)
    {
        var lista = await _context.OdontoRegioes
                                    .Where(x => x.OgodontogramaCod == odontoCod
                                    && x.OrSituacao == "S"
                                    && x.TipoRegiaoNome!.Trim().ToUpper() != "HEMIARCO")
                                    .Select(regiao =>
                                            new
                                            {
                                                OdontoCod = regiao.OgodontogramaCod,
                                                OdontoDenteCod = regiao.OgodontodenteCod,
                                                FaceNome = regiao.TipoRegiaoNome
                                            })
                                     .AsNoTracking()
                                     .OrderBy(x => x.FaceNome)
                                     .ToListAsync();

        // The region name becomes the denteFace element of each tuple, and the list stays sorted
        // by that name.
        return lista.Select(x => (x.OdontoCod, x.OdontoDenteCod, x.FaceNome)).ToList();
    }
}
