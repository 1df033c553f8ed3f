/*
 * Looks up the exam items (Exs) of an order, identified by patient number and order date-time,
 * along with their exam catalog data (Exm), through the shared _context field. Most queries go
 * through Entity Framework, while the form data query runs raw SQL with Dapper over the same
 * database connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class PedidoExameRepository : IPedidoExameRepository
{
    public async Task<Exm?> GetExamePorCodigoAsync(int codigo, int filialCodigo)
    {
        // Both the exam code and the branch must match, and the result is null when no row fits.
        return await _context.Exms.FirstOrDefaultAsync(e => e.ExmCod == codigo && e.FilExmCod == filialCodigo);
    }

    public async Task<List<(Exs PedidoExame, string ExameNome, string ExameSmkCod, string ExameSmkTipo)>> GetPedidoExameCompletosAsync(int pexPac, DateTime pexDthr)
    {
        // This is an inner join on exam code alone, so items with no catalog match are dropped and
        // every catalog row sharing a code adds its own result row.
        var result = await _context.Exss
            .Join(_context.Exms,
                exs => exs.ExsExmCod,
                exm => exm.ExmCod,
                (exs, exm) => new { exs, exm })
            .Where(x => x.exs.ExsPexPac == pexPac && x.exs.ExsPexDthr == pexDthr)
            .Select(x => new
            {
                Exs = x.exs,
                x.exm.ExmNome,
                x.exm.ExmSmkCod,
                x.exm.ExmSmkTipo
            })
            .AsNoTracking()
            .ToListAsync();

        // The query projects to an anonymous type, which is then turned into tuples in memory,
        // because expression trees cannot build tuple literals.
        return result.Select(x => (x.Exs, x.ExmNome, x.ExmSmkCod, x.ExmSmkTipo)).ToList();
    }

    public async Task<Exs?> GetPedidoExamePorCodigoAsync(int pexPac, DateTime pexDthr, decimal exmCod)
    {
        return await _context.Exss.FirstOrDefaultAsync(p => p.ExsPexPac == pexPac && p.ExsPexDthr == pexDthr && p.ExsExmCod == exmCod);
    }

    public async Task<Exs?> GetPedidoExamePorItemEExameAsync(int pexPac, DateTime pexDthr, decimal exmCod, int itemId)
    {
        // Adding itemId narrows the lookup when the same exam appears more than once in an order.
        return await _context.Exss.FirstOrDefaultAsync(p => p.ExsPexPac == pexPac && p.ExsPexDthr == pexDthr && p.ExsExmCod == exmCod && p.ExsItemId == itemId);
    }

    public async Task<List<(short? ExsId, string ExmNomePedido, short? ExmCodFormBio, int? ExsBioCprCod)>> GetLaboratorioDadosFormulario(int pexPac, DateTime pexDthr)
    {
        string sql = @"
            SELECT ex.ExsId, ex.ExsExmNompedido, ex.ExsExmCodfrmbio, ex.ExsBioCprCod
            FROM [dbo].[EXS] ex
            WHERE ex.ExsPexPac = @pexPac AND ex.ExsPexDthr = @pexDthr";
        // Dapper fills the tuple by column position and binds @pexPac and @pexDthr from the
        // anonymous object's property names.
        var resultado = await _context.Database.GetDbConnection().QueryAsync<(short?, string, short?, int?)>(sql, new { pexPac = pexPac, pexDthr = pexDthr });
        return resultado.ToList();
    }
}
