/*
 * Searches Cid rows, always excluding rows whose CidDelLogica is "S". The results are untracked
 * and each method runs one query. The filtered search combines optional criteria by AND and
 * returns a capped page. The favourites lookup joins against Cdf rows for one PSV code. The name
 * lookup resolves a single code.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class CidRepository : ICidRepository
{
    private readonly SmartDbContext _context;

    public CidRepository(SmartDbContext context)
    {
        _context = context;
    }

    public async Task<List<Cid>> BuscarCidsComFiltrosAsync(string cidCod, string cidNome, string busca, string cidTip = null)
    {
        // Rows with a null code or name, or with a logical-delete mark of "S", never appear in any
        // search.
        var query = _context.Cids.Where(x => x.CidCod != null && x.CidNome != null 
                                       && (x.CidDelLogica == null || x.CidDelLogica != "S"));
        
        if (!string.IsNullOrEmpty(cidTip))
            query = query.Where(x => x.CidTip == cidTip.ToUpper());
        
        if(!string.IsNullOrEmpty(cidCod))
            query = query.Where(x => x.CidCod.ToUpper().Contains(cidCod.Trim().ToUpper().Replace("-", "").Replace(".", "")));
        
        if(!string.IsNullOrEmpty(cidNome))
            query = query.Where(x => x.CidNome.ToUpper().Contains(cidNome.Trim().ToUpper()));

        if (!string.IsNullOrEmpty(busca))
            query = query.Where(x => x.CidNome.ToUpper().Contains(busca.Trim().ToUpper())
                || x.CidCod.ToUpper().Contains(busca.Trim().ToUpper()));
        
        // At most 15 rows, alphabetical by name, after all filters are applied.
        query = query.OrderBy(x => x.CidNome).Take(15);
        return await query.AsNoTracking().ToListAsync();
    }

    public async Task<List<Cid>> BuscarCidsFavoritosPorPsvCodAsync(int psvCod)
    {
        // The join is on code only; the Where also requires matching types, so a code shared by
        // two types is kept only when its type matches the favourite's.
        return await _context.Cids
            .Join(
                _context.Cdfs,
                cid => cid.CidCod,
                cdf => cdf.CdfCidCod,
                (cid, cdf) => new { cid, cdf }
            )
            .Where(x => x.cid.CidTip == x.cdf.CdfCidTip && (x.cid.CidDelLogica == null || x.cid.CidDelLogica != "S") && x.cdf.CdfPsvCod == psvCod)
            .Select(x => x.cid)
            .OrderBy(x => x.CidNome)
            .Take(10)
            .AsNoTracking()
            .ToListAsync();
    }
    
    public async Task<string> GetCidNome(string pdg)
    {
        // Returns an empty string instead of null when the code is unknown or deleted.
        return await _context.Cids
            .Where(x => x.CidCod == pdg && (x.CidDelLogica == null || x.CidDelLogica != "S"))
            .Select(x => x.CidNome)
            .FirstOrDefaultAsync() ?? string.Empty;
    }
}
