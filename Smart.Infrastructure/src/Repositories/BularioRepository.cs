/*
 * Reads medication-related entities from the Entity Framework context, each method building one
 * LINQ query that runs as a single untracked list or single-row read. The only state is the
 * injected context, and no method writes to it.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class BularioRepository(SmartDbContext context) : IBularioRepository
{
    private readonly SmartDbContext _context = context;

    public async Task<List<Bul>> BuscarBulsComFiltroAsync(string filtro)
    {
        // Keeps only rows whose BulNome is non-null, so the Contains on BulNome below never sees a
        // null name.
        var query = _context.Buls.Where(x => x.BulNome != null && x.BulNome != null);
        // A null or empty filter skips the text match and returns every row with a name.
        if (!string.IsNullOrEmpty(filtro))
            query = query.Where(x => x.BulNome.Contains(filtro) || x.BulMed.Contains(filtro));
        return await query.AsNoTracking().ToListAsync();
    }
    
    public async Task<List<Bul>> BuscarBulsDiluentesAsync()
    {
        // Diluents are rows flagged "S" whose status is null, returned sorted by name.
        return await _context.Buls.Where(x => x.BulIndDiluente == "S" && x.BulStatus == null).OrderBy(x => x.BulNome).AsNoTracking().ToListAsync();
    }

    public async Task<List<Bmo>> BuscarBmosAtivosAsync()
    {
        // Only rows whose status is exactly "A" are returned.
        return await _context.Bmos
            .Where(x => x.BmoStatus == "A")
            .AsNoTracking()
            .ToListAsync();
    }
    
    public async Task<List<Bun>> BuscarBunsAtivosAsync()
    {
        return await _context.Buns
            .Where(x => x.BunStatus == "A")
            .AsNoTracking()
            .ToListAsync();
    }
    
    public async Task<List<Bus>> BuscarBussAtivosAsync()
    {
        return await _context.Buss
            .Where(x => x.BusStatus == "A")
            .AsNoTracking()
            .ToListAsync();
    }
    
    public async Task<List<Bvi>> BuscarBvisAtivosAsync()
    {
        return await _context.Bvis
            .Where(x => x.BviStatus == "A")
            .AsNoTracking()
            .ToListAsync();
    }
    
    public async Task<Bul> BuscarBulPorMedAsync(string bulMed)
    {
        // Returns null when no row has this BulMed, and the first match when several do.
        return await _context.Buls.
            Where(x => x.BulMed == bulMed).
            AsNoTracking().
            FirstOrDefaultAsync();
    }
}
