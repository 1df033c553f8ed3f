/*
 * Reads restriction rules, exam rows and sector data through the shared database context without
 * change tracking. The main lookup first finds the requesting sector's category. It then filters
 * restriction rows on each input and sorts them so the most specific match comes first, returning
 * only that row. The other two methods are single-row lookups that return null when nothing
 * matches.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories.Clinico;

public class RestricaoConvenioRepository : IRestricaoConvenioRepository
{
    private readonly SmartDbContext _context;

    public RestricaoConvenioRepository(SmartDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// A row matches exactly or through a wildcard: ResCtfCod "9999", ResStrSolic null or "999",
    /// ResAtend null or "%", ResPsvCod 0. A null medCod leaves only ResPsvCod 0 rows. A negative
    /// idade skips the age check, and a null ResDtValidIni means no date limit. Example: medCod 12,
    /// with matching rows of ResPsvCod 12 and 0; the descending sort returns the 12 row. The result
    /// is null when no row passes.
    /// </summary>
    public async Task<Res?> BuscarRestricaoAplicavelAsync(
        string cnvCod,
        string smkTipo,
        string smkCod,
        string ctfCod,
        int? medCod,
        string strCod,
        string? sOsmAtend,
        int idade,
        DateTime dtPedido)
    {
        // The category stays empty when strCod is blank or unknown, so the category filter then
        // mostly admits rows whose ResStrCateg is null.
        string strCateg = string.Empty;

        // Busca de forma eficiente a categoria do setor solicitante
        if (!string.IsNullOrWhiteSpace(strCod))
        {
            // A null StrCateg is turned into an empty string so the later comparison never uses
            // null.
            strCateg = await _context.Strs
                .AsNoTracking()
                .Where(s => s.StrCod == strCod)
                .Select(s => s.StrCateg)
                .FirstOrDefaultAsync() ?? string.Empty;
        }

        // Constrói a query principal no banco de dados
        var query = _context.Res
            .AsNoTracking()
            .Where(r => r.ResCnvCod == cnvCod)
            .Where(r => r.ResCtfTipo == smkTipo)
            .Where(r => r.ResPlnCod == null)
            .Where(r => r.ResIndPex == "S" || r.ResIndPex == "C")
            .Where(r => r.ResCtfCod == ctfCod || r.ResCtfCod == "9999" || r.ResSmkCod != null)
            .Where(r => r.ResSmkCod == smkCod || r.ResSmkCod == null)
            .Where(r => (medCod != null && r.ResPsvCod == medCod) || r.ResPsvCod == 0)
            .Where(r => r.ResStrSolic == strCod || r.ResStrSolic == null || r.ResStrSolic == "999")
            .Where(r => r.ResStrCateg == strCateg || r.ResStrCateg == null)
            .Where(r => r.ResAtend == null || r.ResAtend == "%" || r.ResAtend == sOsmAtend)
            .Where(r => idade < 0 || (r.ResIdMin <= idade && r.ResIdMax >= idade))
            .Where(r => r.ResDtValidIni == null || (r.ResDtValidIni <= dtPedido && r.ResDtValidFim >= dtPedido));

        // Ordena para que a restrição mais específica venha primeiro
        query = query.OrderByDescending(r => r.ResPsvCod)
                     .ThenBy(r => r.ResCtfCod)
                     .ThenByDescending(r => r.ResSmkCod)
                     .ThenByDescending(r => r.ResStrSolic)
                     .ThenByDescending(r => r.ResStrCateg)
                     .ThenByDescending(r => r.ResAtend);

        // Executa e retorna o resultado
        return await query.FirstOrDefaultAsync();
    }

    /// <summary>
    /// The result is null when no exam has this type and code pair.
    /// </summary>
    public async Task<Exm?> BuscarExmPorSmkAsync(string smkTipo, string smkCod)
    {
        return await _context.Exms
            .AsNoTracking()
            .Where(e => e.ExmSmkTipo == smkTipo && e.ExmSmkCod == smkCod)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// The result is null when the sector is not found or its name is null.
    /// </summary>
    public async Task<string?> BuscarNomeSetorAsync(string strCod)
    {
        return await _context.Strs
            .AsNoTracking()
            .Where(s => s.StrCod == strCod)
            .Select(s => s.StrNome)
            .FirstOrDefaultAsync();
    }
}
