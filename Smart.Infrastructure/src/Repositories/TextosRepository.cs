/*
 * Loads Cab rows that match optional fields of a DTOTexto filter, untracked and sorted by CabNome.
 * Each non-empty field adds an exact-equality condition, and the conditions combine with AND, so
 * an empty filter returns every row. filtro itself must not be null.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Textos;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class TextosRepository : ITextosRepository
    {
        private readonly SmartDbContext _context;

        public TextosRepository(SmartDbContext context)
        {
            _context = context;
        }

        public async Task<List<Cab>> BuscarTextosContendoAsync(DTOTexto filtro)
        {
            // Where(c => true) filters nothing; it only types the query as IQueryable<Cab>, so the
            // conditional Where calls below can be assigned back to it.
            var query = _context.Cabs.AsNoTracking().Where(c => true);

            if (!string.IsNullOrEmpty(filtro.CabBanda))
                query = query.Where(c => c.CabBanda == filtro.CabBanda);

            if (!string.IsNullOrEmpty(filtro.CabTipo))
                query = query.Where(c => c.CabTipo == filtro.CabTipo);

            if (!string.IsNullOrEmpty(filtro.CabNome))
                query = query.Where(c => c.CabNome == filtro.CabNome);

            if (!string.IsNullOrEmpty(filtro.CabStrCod))
                query = query.Where(c => c.CabStrCod == filtro.CabStrCod);

            return await query.OrderBy(c => c.CabNome).ToListAsync();
        }
    }
}
