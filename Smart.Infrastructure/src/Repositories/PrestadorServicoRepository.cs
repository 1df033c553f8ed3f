/*
 * Reads service providers, their specialties, favorite exams and pending clinical records, and
 * stages inserts and deletes, all through one shared SmartDbContext. Queries are LINQ expressions
 * that Entity Framework Core translates to SQL and runs asynchronously; those marked AsNoTracking
 * return entities the context does not track for updates. The add, register and remove methods
 * only mark entities in the context and never call SaveChanges, so the caller must save that same
 * context for them to persist. Favorite exams reach a login indirectly, through the provider code
 * stored on the user row.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Prestador;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class PrestadorServicoRepository : IPrestadorServicoRepository
{
    /// <summary>
    /// Injected context shared by every method here; pending adds and removes live in it until it
    /// is saved.
    /// </summary>
    private readonly SmartDbContext _context;

    public PrestadorServicoRepository(SmartDbContext context)
    {
        _context = context;
    }

    /* PRESTADOR SERVIÇO BUSCAR/ESPECIALIDADE */
    public async Task<List<DTOEspecialidadeMedica>> BuscarEspecialidade(int prestador)
    {
        // The inner join on specialty code drops links whose specialty row is missing; the filter
        // keeps the provider's links flagged "S" that carry a non-null RQE code, sorted by
        // specialty name.
        return await _context.Esms
            .Join(_context.Esps,
                esm => esm.EsmEsp,
                esp => esp.EspCod,
                (esm, esp) => new { esm, esp })
            .Where(x => x.esm.EsmIndRqe == "S"
                     && x.esm.EsmCodRqe != null
                     && x.esm.EsmMed == prestador)
            .OrderBy(x => x.esp.EspNome)
            .Select(x => new DTOEspecialidadeMedica
            {
                EspCod = x.esp.EspCod,
                EspNome = x.esp.EspNome,
                EsmCodRqe = x.esm.EsmCodRqe
            })
            .AsNoTracking()
            .ToListAsync();
    }

    /* PRESTADOR BUSCAR (FLUXO CONSULTA) */
    public async Task<List<Psv>> BuscarPrestadorAsync(int? psvCod, string? psvNome)
    {
        // Rows with a null PsvCod are excluded whatever filters follow.
        var query = _context.Psvs
            .Where(p => p.PsvCod != null)
            .AsQueryable();

        // Trimmed and lower-cased once, and the filters lower-case the columns too, so matching
        // ignores case; a whitespace-only name becomes empty and disables the name filter.
        var nome = psvNome?.Trim().ToLower();

        // A missing code, or one of zero or less, adds no code filter.
        if (psvCod.HasValue && psvCod > 0)
        {
            query = query.Where(p => p.PsvCod == psvCod);
        }

        if (!string.IsNullOrEmpty(nome))
        {
            // A hit in either the name or the nickname is enough. For nome "ana", rank 0 is a name
            // starting "Ana", 1 a nickname starting "ana", 2 a name containing it such as
            // "Mariana", 3 a match only inside the nickname; ties sort by name.
            query = query.Where(p =>
                (p.PsvNome != null && p.PsvNome.ToLower().Contains(nome)) ||
                (p.PsvApel != null && p.PsvApel.ToLower().Contains(nome)));

            // ordena: match no início primeiro, depois por contido
            query = query
                .OrderBy(p =>
                    p.PsvNome != null && p.PsvNome.ToLower().StartsWith(nome) ? 0 :
                    p.PsvApel != null && p.PsvApel.ToLower().StartsWith(nome) ? 1 :
                    p.PsvNome != null && p.PsvNome.ToLower().Contains(nome) ? 2 :
                    3)
                .ThenBy(p => p.PsvNome);
        }
        else
        {
            query = query.OrderBy(p => p.PsvNome);
        }

        // && binds before ||, so the 10-row cap applies when there is neither name nor code, or
        // whenever a code of zero or less is passed, even with a name; a null code makes psvCod <=
        // 0 false. Example: (null, "ana") returns every match, (0, "ana") at most 10.
        if (string.IsNullOrEmpty(nome) && !psvCod.HasValue || psvCod <= 0)
        {
            query = query.Take(10);
        }

        return await query.AsNoTracking().ToListAsync();
    }

    /* EXAMES FAVORITOS POR USUARIO */
    public async Task<List<Exm>> BuscarExamesFavoritosAsync(string usrLogin)
    {
        // Favorites are keyed by provider code, so a login gets the favorites of the provider in
        // its UsrPsv; the second join swaps each favorite for its exam row.
        return await _context.Exfs
            .Join(
                _context.Usrs,
                exf => exf.ExfPsvCod,
                usr => usr.UsrPsv,
                (exf, usr) => new { exf, usr })
            .Where(x => x.usr.UsrLogin == usrLogin)
            .Select(x => x.exf)
            .Join(
                _context.Exms,
                exf => exf.ExfExmCod,
                exm => exm.ExmCod,
                (exf, exm) => exm)
            .ToListAsync();
    }

    /// <summary>
    /// Same join as the list query, narrowed to one exam code; returns the tracked favorite, or
    /// null when none exists, so it can be handed to RemoverExameFavoritoAsync.
    /// </summary>
    public async Task<Exf> BuscarExameFavoritoExistenteAsync(decimal exmCod, string usrLogin)
    {
        return await _context.Exfs
            .Join(
                _context.Usrs,
                exf => exf.ExfPsvCod,
                usr => usr.UsrPsv,
                (exf, usr) => new { exf, usr })
            .Where(x =>
                x.exf.ExfExmCod == exmCod &&
                x.usr.UsrLogin == usrLogin)
            .Select(x => x.exf)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Only marks the entity deleted in the context; the row goes when the context is saved.
    /// Nothing is awaited, so the task completes synchronously.
    /// </summary>
    public async Task RemoverExameFavoritoAsync(Exf exf)
    {
        _context.Exfs.Remove(exf);
    }

    /// <summary>
    /// Tracked lookup; null when no user has that login.
    /// </summary>
    public async Task<Usr?> BuscarUsuarioPorLoginAsync(string usrLogin)
    {
        return await _context.Usrs
            .FirstOrDefaultAsync(u => u.UsrLogin == usrLogin);
    }

    /// <summary>
    /// Stages an insert in the same context; like removal, it takes effect on save.
    /// </summary>
    public async Task AdicionarExameFavoritoAsync(Exf exf)
    {
        _context.Exfs.Add(exf);
    }

    /* PRESTADOR SERVIÇO BUSCAR/ESM_MED E ESP_COD - PRESCRICOES/PENDENCIAS */
    public async Task<List<DTOPrestadorListaPendencias>> BuscarPendenciasPrestadorAsync(int pacReg, int psvCod, string rclAss, string smkCod, string dataInicial, string dataFinal, string rclStatus)
    {
        // Pending clinical records (RCL) of the patient written by this professional, with the
        // procedure's short name and unit from SMK, newest first.
        var inicio = DateTime.Parse(dataInicial);
        // Both strings are parsed with the current culture; an unparsable one throws
        // FormatException before any query runs. The range is inclusive, so a date-only dataFinal
        // stops at midnight starting that day.
        var fim = DateTime.Parse(dataFinal);
        // The SMK join is a left join on type and code, so records without a procedure row still
        // appear with null SmkRot and SmkLd; the patient join is inner, so records without a
        // patient row are dropped.
        var listaPendencias = await (from rcl in _context.Rcls
                                     join pac in _context.Pacs on rcl.RclPac equals pac.PacReg
                                     join smk in _context.Smks on new { Tipo = rcl.RclTpcod, Cod = rcl.RclCod } equals new { Tipo = smk.SmkTipo, Cod = smk.SmkCod } into smkGroup
                                     from smk in smkGroup.DefaultIfEmpty()
                                     where rcl.RclPac == pacReg &&
                                           rcl.RclMed == psvCod &&
                                           rcl.RclIndAss == rclAss &&
                                           rcl.RclCod == smkCod &&
                                           rcl.RclDthr >= inicio &&
                                           rcl.RclDthr <= fim &&
                                           rcl.RclStat == rclStatus
                                     orderby rcl.RclDthr descending
                                     select new DTOPrestadorListaPendencias
                                     {
                                         PacReg = rcl.RclPac,
                                         PacNome = pac.PacNome,
                                         RclTpCod = rcl.RclTpcod,
                                         RclCod = rcl.RclCod,
                                         RclDthr = rcl.RclDthr,
                                         SmkRot = smk.SmkRot,
                                         SmkLd = smk.SmkLd,
                                         RclIndAss = rcl.RclIndAss,
                                         RclStat = rcl.RclStat,
                                         RclOsmSerie = rcl.RclOsmSerie,
                                         RclOsmNum = rcl.RclOsm
                                     }).ToListAsync();

        return listaPendencias;
    }

    /// <summary>
    /// AddAsync only begins tracking; database-generated values appear on the returned instance
    /// after the context is saved.
    /// </summary>
    public async Task<Psv> CadastrarPrestadorAsync(Psv prestador)
    {
        await _context.Psvs.AddAsync(prestador);
        return prestador;
    }
}
