/*
 * Loads single records by key from several SmartDbContext sets and stages new EnvEmail entities
 * for insertion. Each lookup is a no-tracking query that projects a few columns into a fresh
 * entity, so results are not watched by the context and every other property keeps its default
 * value. Lookups whose keys are nullable return null without querying when any key part is
 * missing. No method here calls SaveChanges, so an added EnvEmail is only written when changes are
 * saved elsewhere.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Repository para consultas relacionadas a e-mail.
/// </summary>
public class EmailRepository : IEmailRepository
{
    private readonly SmartDbContext _context;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;

    public EmailRepository(SmartDbContext context, IUnitOfWork unitOfWork, IRequestContext requestContext)
    {
        _context = context;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
    }

    public async Task<Pac?> BuscarPacPorRegAsync(int pacReg)
    {
        // FirstOrDefaultAsync yields null when no row matches; there is no OrderBy, so if several
        // rows share the key, which one comes back depends on the database.
        return await _context.Pacs
            .AsNoTracking()
            .Where(x => x.PacReg == pacReg)
            .Select(x => new Pac
            {
                PacReg = x.PacReg,
                PacEmail = x.PacEmail,
                PacTrat = x.PacTrat,
                PacNome = x.PacNome
            })
            .FirstOrDefaultAsync();
    }

    public async Task<Smk?> BuscarSmkPorCodETipoAsync(string smkCod, string smkTipo)
    {
        // Both code and type must match exactly; either string alone is not enough.
        return await _context.Smks
            .AsNoTracking()
            .Where(x => x.SmkCod == smkCod && x.SmkTipo == smkTipo)
            .Select(x => new Smk
            {
                SmkCod = x.SmkCod,
                SmkTipo = x.SmkTipo,
                SmkNome = x.SmkNome
            })
            .FirstOrDefaultAsync();
    }

    public async Task<Tdp?> BuscarTdpPorCodAsync(string tdpCod)
    {
        return await _context.Tdps
            .AsNoTracking()
            .Where(x => x.TdpCod == tdpCod)
            .Select(x => new Tdp
            {
                TdpCod = x.TdpCod,
                TdpDescr = x.TdpDescr
            })
            .FirstOrDefaultAsync();
    }

    public async Task<Apm?> BuscarApmAsync(int? apmPac, short? apmHsp, short? apmNum)
    {
        // All three key parts are required; for example (5, null, 2) returns null at once instead
        // of running a query.
        if (apmPac is null || apmHsp is null || apmNum is null)
            return null;

        return await _context.Apms
            .AsNoTracking()
            .Where(x => x.ApmPac == apmPac.Value && x.ApmHsp == apmHsp.Value && x.ApmNum == apmNum.Value)
            .Select(x => new Apm
            {
                ApmPac = x.ApmPac,
                ApmHsp = x.ApmHsp,
                ApmNum = x.ApmNum,
                ApmMed = x.ApmMed
            })
            .FirstOrDefaultAsync();
    }

    public async Task<Pex?> BuscarPexPorPacEDthrAsync(int? pexPac, DateTime? pexDthr)
    {
        // A null patient key or a null timestamp skips the query; otherwise the timestamp must
        // equal the stored value exactly.
        if (pexPac is null || pexDthr is null)
            return null;

        return await _context.Pexs
            .AsNoTracking()
            .Where(x => x.PexPac == pexPac.Value && x.PexDthr == pexDthr.Value)
            .Select(x => new Pex
            {
                PexPac = x.PexPac,
                PexDthr = x.PexDthr,
                PexMed = x.PexMed
            })
            .FirstOrDefaultAsync();
    }

    public async Task<Rcl?> BuscarRclAsync(int? rclPac, string rclTpcod, string rclCod, DateTime? rclDthr)
    {
        // string.IsNullOrEmpty means an empty code string also returns null without a query, not
        // only a null one.
        if (rclPac is null || string.IsNullOrEmpty(rclTpcod) || string.IsNullOrEmpty(rclCod) || rclDthr is null)
            return null;

        return await _context.Rcls
            .AsNoTracking()
            .Where(x => x.RclPac == rclPac.Value && x.RclTpcod == rclTpcod && x.RclCod == rclCod && x.RclDthr == rclDthr.Value)
            .Select(x => new Rcl
            {
                RclPac = x.RclPac,
                RclTpcod = x.RclTpcod,
                RclCod = x.RclCod,
                RclDthr = x.RclDthr,
                RclOsmSerie = x.RclOsmSerie,
                RclOsm = x.RclOsm,
                RclMed = x.RclMed
            })
            .FirstOrDefaultAsync();
    }

    public async Task<Osm?> BuscarOsmPorSerieENumAsync(short? osmSerie, int? osmNum)
    {
        // Series and number together form the key, so a missing part returns null.
        if (osmSerie is null || osmNum is null)
            return null;

        return await _context.Osms
            .AsNoTracking()
            .Where(x => x.OsmSerie == osmSerie.Value && x.OsmNum == osmNum.Value)
            .Select(x => new Osm
            {
                OsmSerie = x.OsmSerie,
                OsmNum = x.OsmNum,
                OsmMreq = x.OsmMreq
            })
            .FirstOrDefaultAsync();
    }

    public async Task<Psv?> BuscarPsvPorCodAsync(int psvCod)
    {
        // The key is not nullable here, so this lookup always queries.
        return await _context.Psvs
            .AsNoTracking()
            .Where(x => x.PsvCod == psvCod)
            .Select(x => new Psv
            {
                PsvCod = x.PsvCod,
                PsvTrat = x.PsvTrat,
                PsvNome = x.PsvNome,
                PsvConselho = x.PsvConselho,
                PsvCrm = x.PsvCrm,
                PsvUf = x.PsvUf
            })
            .FirstOrDefaultAsync();
    }

    public async Task AdicionarEnvEmailAsync(EnvEmail envEmail)
    {
        // AddAsync only marks the entity as Added in the context; the row is inserted when the
        // context's changes are saved.
        await _context.EnvEmails.AddAsync(envEmail);
    }
}
