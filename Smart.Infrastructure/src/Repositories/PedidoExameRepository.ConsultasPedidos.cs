/*
 * Read-only EF Core queries over exam requests (Pexs) and related tables: filtered request lists,
 * one patient's requests joined with the requesting professional's Psv row, request items joined
 * with their sub-exam and request, an ExmInc lookup by exam code and quantity, and the Psv linked
 * to a user login. Each method builds a LINQ query on the shared _context and runs it once. Most
 * queries use AsNoTracking, so the entities they return are detached from the context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Application.Interfaces.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smart.Application.DTO.PedidoExame;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PedidoExameRepository : IPedidoExameRepository
    {
        public async Task<List<Pex>> GetPedidoExameAsync(DTOPedidoExame filtro)
        {
            // Base filter: requests that have a patient and are not logically deleted. A
            // PexDelLogica that is null or any value other than "S" counts as live.
            var query = _context.Pexs
                .Where(p => p.PexPac != null && (p.PexDelLogica == null || p.PexDelLogica != "S"));

            // Each optional filter is applied only when it is set. A patient number of 0 or less
            // means no patient filter.
            if (filtro.PexPac > 0)
                query = query.Where(p => p.PexPac == filtro.PexPac);

            // Matches the request timestamp with one second of tolerance on each side, so 10:00:00
            // matches rows from 09:59:59 to 10:00:01 inclusive. MinValue and any year-1900 value
            // count as unset.
            if (filtro.PexDthr != DateTime.MinValue && filtro.PexDthr.Year != 1900)
                query = query.Where(p => p.PexDthr >= filtro.PexDthr.AddSeconds(-1) && p.PexDthr <= filtro.PexDthr.AddSeconds(1));

            if (filtro.PexMed > 0)
                query = query.Where(p => p.PexMed == filtro.PexMed);

            // Both bounds are inclusive. When both are given, they combine with the
            // exact-timestamp window above.
            if (filtro.datainicio.HasValue)
                query = query.Where(p => p.PexDthr >= filtro.datainicio);

            if (filtro.datafim.HasValue)
                query = query.Where(p => p.PexDthr <= filtro.datafim);

            // A null marker means no filter; any other value must match exactly.
            if (filtro.PexPedMarc != null)
                query = query.Where(p => p.PexPedMarc == filtro.PexPedMarc);

            return await query
                .AsNoTracking()
                .ToListAsync();
        }

        /// <summary>
        /// Inner join with Psvs on the request's PexMed, so a request whose PexMed has no Psv row
        /// is left out. Unlike GetPedidoExameAsync, this query does not exclude logically deleted
        /// requests.
        /// </summary>
        public async Task<List<(Pex Pex, string PsvNome, string PsvTrat, int PsvCod, string PsvTipo)>> GetPedidosByPacAsync(int pacReg, DateTime? dthrInicio, DateTime? dthrFim)
        {
            var query = from pex in _context.Pexs
                        join psv in _context.Psvs on pex.PexMed equals psv.PsvCod
                        where pex.PexPac == pacReg
                        select new
                        {
                            Pex = pex,
                            psv.PsvNome,
                            psv.PsvTrat,
                            psv.PsvCod,
                            psv.PsvTipo
                        };

            if (dthrInicio.HasValue)
                query = query.Where(x => x.Pex.PexDthr >= dthrInicio.Value);

            if (dthrFim.HasValue)
                query = query.Where(x => x.Pex.PexDthr <= dthrFim.Value);

            var lista = await query
                .AsNoTracking()
                .ToListAsync();

            // The tuple is built in memory after ToListAsync because C# expression trees cannot
            // contain tuple literals.
            return lista
                .Select(x => (x.Pex, x.PsvNome, x.PsvTrat, x.PsvCod, x.PsvTipo))
                .ToList();
        }

        public async Task<List<DTOItemExame>> GetItensByPedidoExameAsync(Pex pedido)
        {
            // Items are Exss rows with ExsTab "PEX" and an ExsCodRef equal to the request id. The
            // inner join on ExsCleRef drops items that have no matching ExmSub, and the context
            // tracks these entities.
            var itens = await (from exs in _context.Exss
                               join exm in _context.ExmSubs on exs.ExsCleRef equals exm.ExmSCod
                               join pex in _context.Pexs on exs.ExsCodRef equals pex.PexId
                               where exs.ExsCodRef == pedido.PexId && exs.ExsTab == "PEX"
                               select new { exs, exm, pex })
        .ToListAsync();

            return itens.Select(x => new DTOItemExame
            {
                Exame = x.exm,
                Pex = x.pex,
                Exs = x.exs
                
            }).ToList();
        }

        public async Task<ExmInc?> GetExmIncByExmCodQtAsync(decimal exmCod, int qt)
        {
            // Returns the first ExmInc for the exam code and quantity pair, or null when there is
            // none.
            return await _context.ExmIncs
                .FirstOrDefaultAsync(i => i.ExmIExmCod == exmCod && i.ExmIQt == qt);
        }

        public async Task<Psv?> GetPsvByUsuarioAsync(string usrLogin)
        {
            // Resolves the login to a user and the user's UsrPsv to a Psv. Returns null when the
            // login is unknown or has no matching Psv.
            return await (from u in _context.Usrs
                          join p in _context.Psvs on u.UsrPsv equals p.PsvCod
                          where u.UsrLogin == usrLogin
                          select p)
                          .AsNoTracking()
                          .FirstOrDefaultAsync();
        }
    }
}
